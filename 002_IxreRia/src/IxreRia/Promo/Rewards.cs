/*
 * Collects one reward bundle, builds a display string of its parts, and grants it through
 * GiveReward. Contents come from promotion JSON (init(IDictionary)), a gift box prize
 * (RewardGiftBox) or a plain coin count (init(int)); the latter two call GiveReward at once.
 * Granting updates GameModel and may queue a new gift box on GiftBoxController, and a popup then
 * lists the rewards.
 */
using UnityEngine;
using System.Collections;
using MiniJSONV;
using System.Collections.Generic;

namespace IxreRia.Promo
{
	//--------------------------------------------------------------------------------
	//	Rewards - Manages the end user rewards
	//--------------------------------------------------------------------------------
	public class Rewards : ScriptableObject
	{
		private long Coins;
		private long Skips;
		private long Reveals;
		private long DoubleCoins;

		private bool NoAds;

		public bool HasRewarded;

		// Other!
		//  GIFT BOXES! 
		private string GiftBox = string.Empty;

		private bool IsPromo = true;
		private bool IsOneTime = true;
		private string Description = "Woo hoo";
		private RewardButtons Button = RewardButtons.Video;
		private string ButtonText = "Ok";
		private string RewardInfo = string.Empty;

		public Rewards()
		{
		}

		// The Rewards are packaged! GiveReward at the end of this function
		public void GiveReward()
		{
			// HasRewarded blocks repeat grants of one-time rewards.
			if ( HasRewarded )
			{
				return;
			}
			// When IsPromo is false nothing is added to GameModel; only the popup is shown.
			if ( IsPromo )
			{
				GameModel.instance.Coins += (int)Coins;
				GameModel.instance.Skips += (int)Skips;
				GameModel.instance.Reveals += (int)Reveals;

				// Give double coins
				if ( DoubleCoins != 0)
				{
					GameModel.instance.StartDoubleCoins( DoubleCoins );
				}

				// Turn off the Ads
				if ( NoAds )
				{
					GameModel.instance.ShouldShowAds = false;
				}

				// Gift Box
				if( GiftBox != string.Empty )
				{
					SingletonScriptableObject<GiftBoxController>.Instance.AddGiftBox( GiftBox );
				}
			}

			// A reusable reward (IsOneTime false) leaves HasRewarded false, so it can be given
			// again.
			HasRewarded = IsOneTime;

			// Don't show the popup if there is nothing to show
			if ( Coins == 0 && Skips == 0 && Reveals == 0 && DoubleCoins == 0 && !NoAds)
			{
				// A reward holding only a gift box shows no popup.
				return;
			}

			// Show the pop up - after the reward

			UserRewardsPopupVc popup = GameObject.Instantiate( PromotedModel.instance.RewardPopupPrefab.gameObject, Vector3.zero, Quaternion.identity ).GetComponent<UserRewardsPopupVc>();

			// Add on the pop up!
			popup.BuildUI( Description,Button,ButtonText,RewardInfo );

			//**** Get the GameController
			GameModel.instance.gameControl.addPopup (popup);
		}

		// Add coins
		public void init( int coins )
		{
			Coins = coins;
			// These coins are only displayed, since IsPromo false skips the grant in GiveReward.
			IsPromo = false;

			AddToRewardInfo( Coins,"Coins" );

			GiveReward();
		}

		// Used on Gift Box unbox, adds the specific contents
		public void RewardGiftBox( GiftBoxContents Rewarded )
		{
			// Only positive counts are copied. NoAds and IsOneTime keep their defaults, and
			// IsPromo stays true so the prize is granted.
			if ( Rewarded.Coins > 0 )
			{
				Coins = Rewarded.Coins;
				AddToRewardInfo( Coins,"Coins" );
			}
			if ( Rewarded.Skips > 0 )
			{
				Skips = Rewarded.Skips;
				AddToRewardInfo( Skips,"Skips" );
			}
			if ( Rewarded.Reveals > 0 )
			{
				Reveals = Rewarded.Reveals;
				AddToRewardInfo( Reveals,"Reveals" );
			}

			if ( Rewarded.DoubleCoins > 0 )
			{
				DoubleCoins = Rewarded.DoubleCoins;
				AddToRewardInfo( 0 , "DoubleCoins");
			}


			if ( Rewarded.GiftBoxID != string.Empty )
			{
				GiftBox = Rewarded.GiftBoxID;
				AddToRewardInfo( 0, "A Gift Box!");
			}
			GiveReward();
		}

		// Add all the rewards from the json
		public void init( IDictionary json )
		{
			// The order of these checks sets the order of lines in RewardInfo, gift box first.
			if ( json.Contains("GiftBox") )
			{
				GiftBox = (string)json["GiftBox"];
				AddToRewardInfo( 0,"A Gift Box!" );
			}
			if ( json.Contains("Coins") )
			{
				Coins = (long)json[ "Coins" ];
				AddToRewardInfo( Coins,"Coins" );
			}
			if ( json.Contains("Skips") )
			{
				Skips = (long)json["Skips"];
				AddToRewardInfo( Skips,"Skips" );
			}
			if ( json.Contains("Reveals") )
			{
				Reveals = (long)json["Reveals"];
				AddToRewardInfo( Reveals, "Reveal a letter" );
			}

			if ( json.Contains("DoubleCoins") )
			{
				DoubleCoins = (long)json["DoubleCoins"];
				AddToRewardInfo( 0 , "Double Coins");
			}

			if ( json.Contains("NoAds") )
			{
				// Only the key's presence counts; its value is ignored.
				NoAds = true;
				AddToRewardInfo( 0 , "No Ads");
			}

			if ( json.Contains("IsOneTime") )
			{
				IsOneTime = (bool)json["IsOneTime"];
			}
			if ( json.Contains("IsPromo") )
			{
				IsPromo = (bool)json["IsPromo"];
			}

			if ( json.Contains("Description") )
			{
				Description = (string)json["Description"];
			}
			else
			{
				Description = "Congratulations".Localize();
			}

			if ( json.Contains("ButtonText") )
			{
				ButtonText = (string)json["ButtonText"];
			}
			else
			{
				ButtonText = "Ok".Localize();
			}
		}

		// To the rewards string
		private void AddToRewardInfo( long count, string item )
		{
			if ( RewardInfo != string.Empty )
			{
				// Parts are joined with a line break and a plus: Coins 50 then Skips 2 gives "50
				// Coins", a break, then " + 2 Skips". A zero count shows just the item name.
				RewardInfo += "\n + ";
			}
			if ( count > 0 )
			{
				RewardInfo += count.ToString() + " " + item;
			}
			else
			{
				RewardInfo += item;
			}
		}
	}
}
