/*
 * Drives the store screen. On enable it hides the ad banner, copies prices from Purchaser into the
 * labels, and shows either the starter or the premium pack. While the starter pack is offered, a
 * coroutine counts down its remaining time on a label once a second. Purchaser events rerun the
 * pack choice, and the click handlers forward fixed product IDs to Purchaser.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StoreViewController : MonoBehaviour
{
    Ads ads;
    public GameObject StarterPackGO, PremiumPackGO;

    public Button RemoveAds;
    public Button TripleButton;

    public Text kPremiumPrice;
    public Text kStarterPrice;

    public Text k20000Price;
    public Text k7500Price;
    public Text k3000Price;
    public Text k1000Price;
    public Text k300Price;

    public Text StarterTime;
    public Text Coins;

    Coroutine timerRoutine;

    void OnEnable()
    {
        DisableButtons();

        if (ads != null)
        {
            // ads stays null when the main camera has no Ads component, and then the banner is
            // left as it is.
            ads.showBanner(false);
        }

        k300Price.text = Purchaser.instance.k300Price;
        kStarterPrice.text = Purchaser.instance.kStarterPrice;
        kPremiumPrice.text = Purchaser.instance.kPremiumPrice;
        k20000Price.text = Purchaser.instance.k20000Price;
        k7500Price.text = Purchaser.instance.k7500Price;
        k3000Price.text = Purchaser.instance.k3000Price;
        k1000Price.text = Purchaser.instance.k1000Price;

        Purchaser.instance.StarterPackExpiredDelegate += DisableButtons;
        Purchaser.instance.PurchaseDoneDelegate += DisableButtons;
    }

    IEnumerator runTime()
    {
        // Each pass shows Difference as hours : minutes : seconds, waits one second, and stores a
        // value one second smaller back in Purchaser. For example, 1 h 2 min 3 s shows "01  : 02
        // : 03". The loop ends once Difference exceeds 48 hours, and then the premium pack
        // replaces the starter pack.
        while (Purchaser.instance.Difference.TotalHours <= 48)
        {
            var Difference = Purchaser.instance.Difference;
            string txt = Difference.TotalHours.ToString("00") + "  : " + Difference.Minutes.ToString("00") + "  : " + Difference.Seconds.ToString("00");
            StarterTime.text = txt;
            yield return new WaitForSeconds(1);
            Purchaser.instance.Difference = Difference.Subtract(TimeSpan.FromSeconds(1));
        }
        PremiumPackGO.SetActive(true);
        StarterPackGO.SetActive(false);
    }

    void StopTimer()
    {
        if (timerRoutine != null)
        {
            StopCoroutine(timerRoutine);
            timerRoutine = null;
        }
    }

    void DisableButtons()
    {
        // Exactly one of the two packs is active after this call.
        PremiumPackGO.SetActive(!Purchaser.instance.IsStarter);
        StarterPackGO.SetActive(Purchaser.instance.IsStarter);

        if (Purchaser.instance.IsStarter)
        {
            // Stopping first keeps a single timer running when the Purchaser events call this
            // repeatedly.
            StopTimer();
            timerRoutine = StartCoroutine(runTime());
        }
        else
        {
            StopTimer();
        }
    }
    void OnDisable()
    {
        if (ads != null)
        {
            ads.showBanner(true);
        }

        // Purchaser.instance may be null during teardown, so its events are only unsubscribed when
        // it exists.
        if (Purchaser.instance != null)
        {
            Purchaser.instance.StarterPackExpiredDelegate -= DisableButtons;
            Purchaser.instance.PurchaseDoneDelegate -= DisableButtons;
        }
        StopTimer();
    }

    // Runs before the first OnEnable, so the banner is hidden from the first opening on.
    void Awake()
    {
        ads = Camera.main.GetComponent<Ads>();

    }

    void BuyProductID(string productId)
    {
        Purchaser.instance.BuyProductID(productId);
    }

    public void kStarterClick()
    {
        BuyProductID("Starter");
    }
    public void kPremiumClick()
    {
        BuyProductID("Premium");
    }
    public void kTripleClick()
    {
        // Triple is bought only while the coin multiplier is not already 3, and RemoveAds only
        // while ads are still shown.
        if (GameModel.instance.CoinMultiplier != 3)
        {
            BuyProductID("Triple");
        }
    }
    public void kRemoveAdsClick()
    {
        if (GameModel.instance.ShouldShowAds)
        {
            BuyProductID("RemoveAds");
        }
    }
    public void k20000Click()
    {
        BuyProductID("20000");
    }
    public void k7500Click()
    {
        BuyProductID("7500");
    }
    public void k3000Click()
    {
        BuyProductID("3000");
    }
    public void k1000Click()
    {
        BuyProductID("1000");
    }
    public void k300Click()
    {
        BuyProductID("300");
    }
}
