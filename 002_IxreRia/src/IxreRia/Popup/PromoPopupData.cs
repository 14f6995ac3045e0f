/*
 * One promo popup as its JSON describes it.
 */
using System;

namespace IxreRia.Popup
{
	/// <summary>
	/// Every field is held as a string, the delays, repeats and reward amounts included, so a
	/// reader of this data must parse them before using them as numbers.
	/// </summary>
	[Serializable]
	public class PromoPopupData
	{
		[Serializable]
		public class Title { public string app_string; }
		/// <summary>
		/// The reward amounts are strings too, and no_ads is a string, not a bool.
		/// </summary>
		[Serializable]
		public class Reward { public string coins; public string skips; public string reveal; public string no_ads; }

		public Title title;
		public string product;
		public string time_delay;
		public string level_delay;
		public string markdown;
		public Reward reward;
		public string trigger_event;
		public string reward_event;
		public string time_repeat;
		public string level_repeat;
	}
}
