/*
 * Builds a promotion from server JSON: its reward bundle, a trigger object chosen by trigger type,
 * and a banner image downloaded in the background. When the trigger reports its end, the reward is
 * given. If that reward was one-time, the ItemID is added to a ~-separated claimed list kept in
 * PlayerPrefs and reported to PromotedModel. ItemID is left null, and parsing stops, when ItemID,
 * ImageFileNames or TriggerType is missing, or TriggerType names no known trigger.
 */
using UnityEngine;
using System.Collections;
using MiniJSONV;
using System.Collections.Generic;
using System.Linq;
using IxreRia;

namespace IxreRia.Promo
{
	public class PopupEventTrigger
	{
		public event StartEventHandler StartDelegate;
	}

	//--------------------------------------------------------------------------------
	//	PromotedItem - used to hold off the promotions from our client
	//--------------------------------------------------------------------------------
	public class PromotedItem : ScriptableObject
	{
		public string ItemID;
		public string ImageFileName = string.Empty;

		public Rewards Rewards;
		public Texture2D Image;
		public bool hasLoaded;
		public delegate void ImageLoadAction();
		public ImageLoadAction ImageLoadDelegate;

		public TriggerType Trigger;
		public TriggerInterface actionClass;

		// Claimed List -> string of all promos separated by ~ )
		private static List<string> claimedList;
		public static List<string> ClaimedList
		{
			get
			{
				// Loaded once from PlayerPrefs; an empty stored string gives an empty list rather
				// than a list with one empty entry.
				if( claimedList == null )
				{
					string list = PlayerPrefs.GetString( "PromoClaimedList" );
					claimedList = new List<string>();
					if ( list != string.Empty )
					{
						claimedList = list.Split("~"[0]).ToList();
					}
				}
				return claimedList;
			}
			set
			{
				// Replacing the list saves it at once.
				claimedList = value;
				SaveClaimedList();
			}
		}
		public static void SaveClaimedList()
		{
			PlayerPrefs.SetString( "PromoClaimedList", string.Join("~",claimedList.ToArray()) );
		}
		public static void ClaimPromo(string promoCode)
		{
			// Duplicates are not filtered; each claim is appended and the whole list rewritten.
			ClaimedList.Add( promoCode );
			SaveClaimedList();
		}

		// ReloadImage - replaces the current image
		public void ReloadImage( string Language )
		{
			// ImageFileName is used as the download URL.
			PromotedModel.instance.StartCoroutine( ReloadImageEnum( ImageFileName ) );
		}
		public IEnumerator ReloadImageEnum( string url )
		{
			using var www = new WWW( url );

			yield return www;

			// Both branches set hasLoaded and fire ImageLoadDelegate, so listeners must check
			// Image for null to detect a failed download.
			if ( www.error == null && www.texture != null )
			{
				Image = www.texture;
				hasLoaded = true;
				if ( ImageLoadDelegate != null )
				{
					ImageLoadDelegate();
				}
			}
			else
			{
				Image = null;
				hasLoaded = true;
				if ( ImageLoadDelegate != null )
				{
					ImageLoadDelegate();
				}
			}
		}

		public void init( IDictionary json )
		{
			// The ItemID is the objectID in the database showing a reward has been given
			if ( !json.Contains("ItemID") )
			{
				ItemID = null;
				return;
			}
			ItemID = (string)json["ItemID"];

			if ( !json.Contains("ImageFileNames") )
			{
				ItemID = null;
				return;
			}
			ImageFileName = (string)json["ImageFileNames"];

			// Create the rewards
			if ( json.Contains("Rewards") )
			{
				// A Rewards object exists even without a Rewards key, so PromotedFinish can always
				// call GiveReward.
				Rewards = ScriptableObject.CreateInstance<Rewards>();
				Rewards.init( (IDictionary)json["Rewards"] );
			}
			// If not Rewards, then just make a default Rewards with nothing on it
			else
			{
				Rewards = ScriptableObject.CreateInstance<Rewards>();
			}

			// TriggerType - what triggers the promotion
			IDictionary TriggerType;
			if ( !json.Contains("TriggerType") )
			{
				ItemID = null;
				return;
			}

			// If several trigger keys are present, only the first match in the order below is
			// used.
			TriggerType = (IDictionary)json["TriggerType"];

			// LevelPack
			if( TriggerType.Contains("LevelPack") )
			{
				Trigger = Promo.TriggerType.LevelPack;
				actionClass = new PromotedPackage();
				actionClass.CreateTrigger( (IDictionary)TriggerType["LevelPack"] );
			}
			// Product
			else if( TriggerType.Contains("Product") )
			{
				Trigger = Promo.TriggerType.Product;
				actionClass = new PromotedProduct();
				actionClass.CreateTrigger( (IDictionary)TriggerType["Product"] );
			}
			// Factory
			else if( TriggerType.Contains("Factory") )
			{
				Trigger = Promo.TriggerType.Factory;
				actionClass = new PromotedFactory();
				actionClass.CreateTrigger( (IDictionary)TriggerType["Factory"] );
			}
			// Clickity
			else if( TriggerType.Contains("Clickity") )
			{
				Trigger = Promo.TriggerType.Clickity;
				actionClass = new PromotedClickity();
				actionClass.CreateTrigger( (IDictionary)TriggerType["Clickity"] );
			}
			// A video ad
			else if( TriggerType.Contains("Video") )
			{
				Trigger = Promo.TriggerType.Video;
				actionClass = new PromotedVideo();
				actionClass.CreateTrigger( (IDictionary)TriggerType["Video"] );
			}
			// Cross promotion
			else if( TriggerType.Contains("CrossPromote") )
			{
				Trigger = Promo.TriggerType.CrossPromote;
				actionClass = new PromotedCrossPromote();
				actionClass.CreateTrigger( (IDictionary)TriggerType["CrossPromote"] );
			}
			// An unknown trigger leaves the item unparsed, as a missing one does.
			else
			{
				ItemID = null;
				return;
			}
			// Add all the Actions to the PromotedItem so we know how to move forward
			actionClass.StartDelegate += PromotedStart;
			// Hooks the trigger's end to PromotedFinish; the image load after this starts only for
			// fully parsed items.
			actionClass.EndDelegate += PromotedFinish;

			ReloadImage( GameModel.instance.Language );

		}

		// Triggered when the promotion starts
		private void PromotedStart()
		{
		}

		// Triggered when either the player fails or the button is hit on the PromotedVC
		private void PromotedFinish()
		{
			// Only one-time rewards set HasRewarded, so reusable promotions never join the claimed
			// list.
			Rewards.GiveReward();
			if ( Rewards.HasRewarded )
			{
				ClaimPromo( ItemID );
				PromotedModel.instance.ClaimPromo( this );
			}
		}
	}
}
