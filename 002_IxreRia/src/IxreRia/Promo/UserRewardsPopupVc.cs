/*
 * The popup that tells the player what a reward gave.
 */
using UnityEngine.UI;

namespace IxreRia.Promo
{
	public class UserRewardsPopupVc : GOHelper
	{
		public Text Description;
		public Text ButtonText;
		public Text RewardInfo;
		/// <summary>
		/// Which reward button the popup was built with; only BuildUI sets it.
		/// </summary>
		public RewardButtons Button;

		/// <summary>
		/// Puts the three strings straight into their texts and records the chosen button; nothing
		/// here checks that a text is set.
		/// </summary>
		public void BuildUI(string description, RewardButtons rewardButton, string buttonText, string rewardInfo)
		{
			Description.text = description;
			ButtonText.text = buttonText;
			RewardInfo.text = rewardInfo;
			Button = rewardButton;
			UnityEngine.Debug.Log("Reward: " + description + " " + rewardInfo);
		}
	}
}
