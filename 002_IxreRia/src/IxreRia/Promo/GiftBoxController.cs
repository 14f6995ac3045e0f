/*
 * Keeps the active gift boxes and persists them to PlayerPrefs as a comma-separated list of
 * instance IDs, each pointing at that box's own saved data. The lists load lazily on first access
 * of ActiveGiftBoxesID, which rebuilds each box from saved JSON or fetches it again. AddGiftBox
 * creates boxes and Reward drops unboxed ones. activeGiftBoxesID and activeGiftBoxes stay
 * index-aligned, which Save relies on.
 */
using IxreRia;
using IxreRia.Promo;
using UnityEngine;
using System;
using System.Collections;
using MiniJSONV;
using System.Collections.Generic;
using DG.Tweening;

namespace IxreRia.Promo
{
	//--------------------------------------------------------------------------------
	//	GiftBoxController - Does the book keeping for Gift Boxes
	//--------------------------------------------------------------------------------
	public class GiftBoxController : SingletonScriptableObject<GiftBoxController>
	{
		private const int DefaultGiftBoxID = 30000;

		//--------------------------------------------------------------------------------
		//	FIELDS
		//--------------------------------------------------------------------------------
		private List<int> activeGiftBoxesID;
		private List<GiftBox> activeGiftBoxes;

		//--------------------------------------------------------------------------------
		//	PROPERTIES
		//--------------------------------------------------------------------------------
		public static int NextGiftBoxID
		{
			get
			{
				// Each read consumes an ID: the first read returns 30000 and stores 30001, so read
				// it once per new box.
				int nextGiftBoxID = PlayerPrefs.GetInt( "GiftBoxControllerNextGiftBoxID", DefaultGiftBoxID );

				// Update the count
				PlayerPrefs.SetInt( "GiftBoxControllerNextGiftBoxID", nextGiftBoxID + 1 );

				return nextGiftBoxID;
			}
		}

		// Used for the gift on the map... to not give the same gift back to back
		public static int CurrentGiftBoxID
		{
			get
			{
				// Reads the same counter without incrementing it, giving the ID the next new box
				// will get.
				return PlayerPrefs.GetInt( "GiftBoxControllerNextGiftBoxID", DefaultGiftBoxID );
			}
		}

		// the official time is always System.DateTime.Now
		public DateTime OfficialTime
		{
			get
			{
				return System.DateTime.Now;
			}
		}

		private List<int> getActiveGiftBoxesID()
		{
			// Loads only once; later calls return the cached list.
			if ( activeGiftBoxesID == null )
			{
				activeGiftBoxesID = new List<int>();
				activeGiftBoxes = new List<GiftBox>();

				string commaList = PlayerPrefs.GetString( "GiftBoxControllerActiveGiftBoxesID", string.Empty );
				if ( commaList != string.Empty )
				{
					// Entries that fail to parse or parse to zero are skipped.
					string[] ids = commaList.Split(","[0]);
					for ( int i=0; i<ids.Length; i++ )
					{
						int id = 0;
						int.TryParse( ids[i], out id );
						if ( id != 0 )
						{
							string activeGiftBoxID = PlayerPrefs.GetString( "GiftBoxControllerActiveGiftBoxesID"+ids[i], string.Empty );
							Debug.Log ("OUTCLASS GiftBoxControllerActiveGiftBoxesID"+ids[i]);
							// Full JSON is present, so the box is rebuilt from it, with the ID
							// string passed so the box keeps its InstanceID.
							if ( activeGiftBoxID != string.Empty )
							{
								GiftBox promo = ScriptableObject.CreateInstance<GiftBox>();
								activeGiftBoxes.Add( promo );
								activeGiftBoxesID.Add( id );

								IDictionary json = (IDictionary) MiniJSONV.Json.Deserialize(activeGiftBoxID);
								promo.Init( json, ids[i] );
							}
							else
							{
								// Without full JSON the box never finished its fetch, so it is
								// fetched again by instance ID.
								activeGiftBoxesID.Add( id );

								GiftBox promo = ScriptableObject.CreateInstance<GiftBox>();
								activeGiftBoxes.Add( promo );
								promo.Init( id );
							}
						}
					}
					// Each restored box saves as it loads, with the list read so far; saving the
					// whole list now keeps the boxes still waiting for their fetch.
					Save();
				}
			}
			return activeGiftBoxesID;
		}

		public List<int> ActiveGiftBoxesID
		{
			get
			{
				return getActiveGiftBoxesID();
			}
			set
			{
				activeGiftBoxesID = value;
			}
		}

		public List<GiftBox> ActiveGiftBoxes
		{
			get
			{
				// Stays null until ActiveGiftBoxesID has loaded both lists, so that property must
				// be read first.
				if ( activeGiftBoxesID == null )
				{
					return null;
				}
				return activeGiftBoxes;
			}
			set
			{
				activeGiftBoxes = value;
			}
		}

		public void Reward(GiftBox giftBox)
		{
			// Removing the box from both lists and then saving keeps it from being restored on the
			// next launch.
			ActiveGiftBoxes.Remove(giftBox);
			ActiveGiftBoxesID.Remove((int)giftBox.InstanceID);

			Save();
		}

		public void Save()
		{
			string[] idsArray = new string[ActiveGiftBoxesID.Count];
			for ( int i=0; i<ActiveGiftBoxesID.Count; i++ )
			{
				// Index i must name the same box in both lists; each box writes its own JSON, or
				// skips if still fetching, before its ID joins the list.
				ActiveGiftBoxes[i].Save();
				idsArray[i] = ActiveGiftBoxesID[i].ToString();
			}
			string commaList = string.Empty;
			if ( idsArray.Length > 0 )
			{
				commaList = string.Join(",",idsArray);
			}
			// An empty list is stored as an empty string, which the loader reads as no boxes.
			PlayerPrefs.SetString( "GiftBoxControllerActiveGiftBoxesID", commaList );
		}

		public void Init()
		{
			ScheduleFreebies();
		}

		//--------------------------------------------------------------------------------
		//	METHODS
		//--------------------------------------------------------------------------------
		private void ScheduleFreebies()
		{
		}

		public void AddGiftBox(string GiftBoxID)
		{
			GiftBox giftBox = ScriptableObject.CreateInstance<GiftBox>();
			giftBox.InstanceID = NextGiftBoxID;
			// ActiveGiftBoxesID is read first so the lazy load has created activeGiftBoxes before
			// it is used.
			ActiveGiftBoxesID.Add((int)giftBox.InstanceID);
			ActiveGiftBoxes.Add(giftBox);
			// The prefetch key and the ID list are written before fetching, so the box can be
			// fetched again if the app closes first.
			giftBox.SavePrefetch(GiftBoxID);
			Save();
			giftBox.Init(GiftBoxID);
		}
	}
}
