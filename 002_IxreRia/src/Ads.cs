/*
 * Ads on the main camera, through GoogleMobileAds: the banner shown while ads are on, and the
 * rewarded video, whose reward adds VideoCoins coins.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

public class Ads : MonoBehaviour {

	public string BannerUnitID = "banner";
	public string VideoUnitID = "rewarded";
	public int VideoCoins = 20;
	/// <summary>Whether a rewarded video is ready to show.</summary>
	public bool Media {
		get { return RewardBasedVideoAd.Instance.IsLoaded(); }
	}

	private BannerView banner;

	void Start() {
		banner = new BannerView(BannerUnitID, AdSize.Banner, AdPosition.Bottom);
		banner.LoadAd(new AdRequest.Builder().Build());
		RewardBasedVideoAd.Instance.OnAdRewarded += HandleRewarded;
		RewardBasedVideoAd.Instance.LoadAd(new AdRequest.Builder().Build(), VideoUnitID);
	}

	void OnDestroy() {
		RewardBasedVideoAd.Instance.OnAdRewarded -= HandleRewarded;
	}

	public void showBanner(bool show) {
		if (banner == null) {
			return;
		}
		if (show && GameModel.instance.ShouldShowAds) {
			banner.Show();
		} else {
			banner.Hide();
		}
	}

	public void ShowRewardedAd() {
		if (!RewardBasedVideoAd.Instance.IsLoaded()) {
			RewardBasedVideoAd.Instance.LoadAd(new AdRequest.Builder().Build(), VideoUnitID);
		}
		RewardBasedVideoAd.Instance.Show();
		RewardBasedVideoAd.Instance.LoadAd(new AdRequest.Builder().Build(), VideoUnitID);
	}

	void HandleRewarded(object sender, Reward args) {
		GameModel.instance.Coins += VideoCoins;
		Debug.Log("Video reward: " + VideoCoins + " coins");
	}
}
