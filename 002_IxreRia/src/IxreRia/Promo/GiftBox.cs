/*
 * Loads a timed gift box from the server or from saved JSON, counts it down, then draws one
 * weighted prize and hands it to Rewards. A box enters through Init(string) when it is new or
 * being fetched again, or through Init(IDictionary, string) when restored. Both paths end in
 * Init(), which saves once and starts the countdown coroutine on PromotedModel's instance. Each
 * box uses two PlayerPrefs keys: the "...IDInstanceID" key holds only the gift box ID while the
 * fetch is pending, and Save replaces it with the "...ID" key holding the full JSON.
 */
using UnityEngine;
using System.Collections;
using MiniJSONV;
using System.Collections.Generic;

namespace IxreRia.Promo
{
	//--------------------------------------------------------------------------------
	//	GiftBox - the object that holds a single GiftBox's data & behaviors
	//--------------------------------------------------------------------------------
	public class GiftBox : ScriptableObject
	{
		public long InstanceID;
		public string GiftBoxID;
		public long Countdown;
		public System.DateTime StartTime;

		// PROBABILITIES!
		public List<GiftBoxContents> Prizes = new List<GiftBoxContents>();
		private bool PrefetchDone;
		private Coroutine RunningCoroutine;
		public string encodedString = string.Empty;
		private bool UnboxedOnce;

		public GiftBox()
		{
		}

		/// <summary>
		/// Fetches again a box whose earlier fetch never finished: it reads the stored gift box ID
		/// and keeps the old InstanceID, so the later Init(json, "0") leaves that ID unchanged.
		/// </summary>
		public void Init( int oldInstanceID )
		{
			string OldGiftBoxID = PlayerPrefs.GetString ("GiftBoxControllerActiveGiftBoxesIDInstanceID" + oldInstanceID, string.Empty);

			InstanceID = oldInstanceID;
			Init( OldGiftBoxID );
		}

		public void Init(string giftBoxID)
		{
			PromotedModel.instance.StartCoroutine( InitEnum(giftBoxID) );
		}

		IEnumerator InitEnum(string giftBoxID)
		{
			string key = "YOUR_API_KEY";

			string body = string.Empty;
			body = "{\"apikey\":\"" + key + "\",";
			body = body + "\"GiftBoxID\":\"" + giftBoxID + "\"";
			body += "}";

			var www = new WWW("https://giftbox-api.example/dev/giftbox", System.Text.Encoding.ASCII.GetBytes(body));

			Debug.Log (body.Replace(key, "***"));

			yield return www;
			Debug.Log ("GIFT BOX");
			Debug.Log (www.text);
			if (www.error != null)
			{
				Debug.Log ("the successs went -------->" + www.error);
			}
			else
			{
				IDictionary json = (IDictionary) MiniJSONV.Json.Deserialize(www.text);

				Init( json, "0" );
			}
		}

		/// <summary>
		/// Fills fields from server or saved JSON and writes derived values (StartTime, a new
		/// InstanceID) back into json, so the serialized encodedString keeps them for the next
		/// restore.
		/// </summary>
		public void Init( IDictionary json, string InstanceIDIn )
		{
			Debug.Log ("Dictionary INIT");

			if ( json.Contains("StartTime") )
			{
				StartTime = System.DateTime.Parse( (string)json["StartTime"] );
			}
			else if ( StartTime == System.DateTime.MinValue )
			{
				// On first load the countdown starts now; the value is added to json so a restore
				// resumes from this moment instead of restarting the wait.
				StartTime = SingletonScriptableObject<GiftBoxController>.Instance.OfficialTime;
				json.Add( "StartTime", StartTime.ToString() );
			}


			// InstanceID is set only while still zero: an ID passed in by the controller wins,
			// then one stored in the JSON, else a fresh one from the controller's persisted
			// counter.
			if ( InstanceID == 0 )
			{
				if ( InstanceIDIn != "0" )
				{
					long.TryParse( InstanceIDIn, out InstanceID );
				}
				else
				{
					if ( (long)json["InstanceID"] != 0 )
					{
						InstanceID = (long)json["InstanceID"];
					}
					else if ( InstanceID == 0 )
					{
						// No Instance - this is a new one
						InstanceID = GiftBoxController.NextGiftBoxID;
						json["InstanceID"] = InstanceID;
					}
				}
			}

			if ( json.Contains("GiftBoxID") )
			{
				GiftBoxID = (string)json["GiftBoxID"];
			}

			if ( json.Contains("Countdown") )
			{
				Countdown = (long)json["Countdown"];
			}

			if ( json.Contains("Prizes") )
			{
				List<object> PrizeList = (List<object>)json["Prizes"];
				for ( int i=0; i<PrizeList.Count; i++ )
				{
					IDictionary PrizeDict = (IDictionary)PrizeList[i];

					GiftBoxContents box = new GiftBoxContents(PrizeDict);
					Prizes.Add( box );
				}
			}

			// encodedString must be built before Init() runs, because Init() triggers the
			// controller Save that writes it.
			encodedString = MiniJSONV.Json.Serialize( json );
			Debug.Log ("encodedString");
			Debug.Log (encodedString);
			Init ();
		}

		public void Init()
		{
			// Stops a second save and a second countdown if Init is reached twice.
			if ( PrefetchDone ) return;
			PrefetchDone = true;

			SingletonScriptableObject<GiftBoxController>.Instance.Save();

			StartCountdown();
		}

		public void SavePrefetch( string giftBoxID )
		{
			PlayerPrefs.SetString( "GiftBoxControllerActiveGiftBoxesIDInstanceID" + InstanceID, giftBoxID );
		}

		public void Save()
		{
			// A box still waiting for the server keeps only its prefetch key, so a restart fetches
			// it again.
			if ( !PrefetchDone ) return;

			PlayerPrefs.DeleteKey( "GiftBoxControllerActiveGiftBoxesIDInstanceID" + InstanceID );
			PlayerPrefs.SetString( "GiftBoxControllerActiveGiftBoxesID" + InstanceID, encodedString );
			Debug.Log ("ENCODE GiftBoxControllerActiveGiftBoxesID" + InstanceID);
			Debug.Log ("ENCODED " + encodedString);
		}

		public void StartCountdown()
		{
			RunningCoroutine = PromotedModel.instance.StartCoroutine( RunCountdown() );
		}

		private IEnumerator RunCountdown()
		{
			var timeDiff = SingletonScriptableObject<GiftBoxController>.Instance.OfficialTime.Subtract( StartTime );

			// Seconds left are Countdown minus the seconds since StartTime. For example, Countdown
			// 3600 with StartTime 600 s ago gives 3000, which schedules a local notification and
			// waits. Zero or less unboxes on the next frame.
			long timetorun = Countdown - (long)timeDiff.TotalSeconds;
			Debug.Log ("timetorun" + timetorun);
			if ( timetorun > 0 )
			{
				UTNotifications.Manager.Instance.Initialize (false, 0, false);
				UTNotifications.Manager.Instance.ScheduleNotification((int)timetorun, "GiftBoxReady", "GiftBoxReadyText", (int)InstanceID,null,null,-1);
				yield return new WaitForSeconds(timetorun);
			}
			yield return null;
			Unbox ();
		}

		public void Unbox()
		{
			if ( UnboxedOnce )
			{
				return;
			}
			Debug.Log ("UNBOX");
			UnboxedOnce = true;

			GiftBoxContents Rewarded = Prizes[GetBoxNumber()];

			// ----->>>>>>>>> GIFT BOX NEW
			Rewards promo = ScriptableObject.CreateInstance<Rewards>();

			// The controller drops and saves the box first, then the prize is granted and this
			// object destroyed; UnboxedOnce blocks a second grant.
			SingletonScriptableObject<GiftBoxController>.Instance.Reward( this );
			promo.RewardGiftBox( Rewarded );
			Destroy( this );
		}

		/// <summary>
		/// Weighted pick over running sums: with probabilities 1 and 3 the total is 4, and a draw
		/// of 2.5 passes the sum 1 and stops at 4, returning index 1.
		/// </summary>
		private int GetBoxNumber()
		{
			float total = 0f;
			for ( int i=0; i<Prizes.Count; i++ )
			{
				total += Prizes[i].Probability;
			}
			float randomNumber = Random.Range( 0f,total );
			float currentCount = 0f;
			for ( int i=0; i<Prizes.Count; i++ )
			{
				currentCount += Prizes[i].Probability;
				if ( randomNumber <= currentCount )
				{
					return i;
				}
			}
			// Reached only when no running sum reaches the draw; a uniform random index is used
			// instead.
			return Random.Range(0, Prizes.Count);
		}
	}
}
