/*
 * Each time the popup is enabled, every option image slides in from the right. Option i starts at
 * x = 1000 + 500i, after half the popup time.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PlayModeVC : MonoBehaviour {

	public List<UnityEngine.UI.Image> Options;

	void OnEnable(){
		for (int i = 0; i < Options.Count; i++) {
			Options[i].rectTransform.DOAnchorPosX(1000 + 500 * i,GameModel.instance.gameControl.popupTime).From().SetDelay(GameModel.instance.gameControl.popupTime / 2);
		}
	}

}
