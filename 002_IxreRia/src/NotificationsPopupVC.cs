/*
 * Handles the notification opt-in popup. Yes records consent, closes the popup and registers for
 * push. No records the refusal and closes it.
 */
using UnityEngine;

public class NotificationsPopupVC : GOHelper {

	public void ClickityYes() {
		GameModel.instance.NotificationSayYes = true;
		GameModel.instance.gameControl.closePopup();

		GameModel.instance.RegisterPush(false);
	}

	public void ClickityNo() {
		GameModel.instance.NotificationSayNo = true;
		GameModel.instance.gameControl.closePopup();
	}
}
