/*
 * Holds promo popup data in a Unity component. On Start it passes a built-in JSON string to
 * LoadJSON, which reads it into a new PromoPopupData. A string stored in PlayerPrefs under
 * PopupString can take the same path through LoadJSONFromApp.
 */
using UnityEngine;

namespace IxreRia.Popup
{
	public class PromoPopupModel: MonoBehaviour
	{
		public PromoPopupData Data;

		const string savedPopupDefault = "PromoPopupModelSaved";

		string PopupString = savedPopupDefault;
		public PromoPopupModel()
		{
		}	

		public void LoadJSON( string jsonString)
		{
			Data = JsonUtility.FromJson<PromoPopupData>(jsonString);
		}
		void LoadJSONFromApp()
		{
			string jsonString = PlayerPrefs.GetString(PopupString, string.Empty);
			// A missing key returns the empty-string default, so Data is left unchanged.
			if(jsonString != string.Empty)
			{
				LoadJSON(jsonString);
			}
		}

		void Start()
		{
			
			string jsonString = "{\"title\" : {\"app_string\" : \"...\"}," +
				"\"product\" : \"pr2\"," +
				"\"time_delay\" : \"0\",//seconds" +
				"\"level_delay\" : \"0\"," +
				"\"markdown\" : \"0\"," +
				"\"reward\" : {\"coins\" : \"10000\",\"skips\" : \"30\",\"reveal\" : \"10\",\"no_ads\" : \"true\"}," +
				"\"trigger_event\" : \"clickity\"," +
				"\"reward_event\" : \"\"," +
				"\"time_repeat\" : \"0\"," +
				"\"level_repeat\" : \"0\"}";

				LoadJSON(jsonString);
		}

		void Save()
		{
		}

		public void FirePopup()
		{
			
		}
	}
}
