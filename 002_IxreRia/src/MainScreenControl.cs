/*
 * Shows the double-coins countdown on the main screen. The text and icon appear while GameModel
 * reports double coins, either already active on enable or started later through
 * DoubleCoinsStartDelegate. HasDouble copies DoubleCoinTime into the label every second and hides
 * both elements once it becomes empty. OnDisable removes the subscription and stops the polling.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainScreenControl : MonoBehaviour {

	public UnityEngine.UI.Text DoubleTimer;
	public UnityEngine.UI.Image DoubleImage;

	// Use this for initialization
	void Awake () {
	}

	void OnEnable () {
		GameModel.instance.DoubleCoinsStartDelegate += DoubleCoinsStarted;

		if(!GameModel.instance.DoubleCoins) {
			DoubleTimer.gameObject.SetActive(false);
			DoubleImage.gameObject.SetActive(false);
		} else {
			DoubleTimer.gameObject.SetActive(true);
			DoubleImage.gameObject.SetActive(true);
			StartCoroutine( HasDouble() );
		}
	}

	void DoubleCoinsStarted() {
		DoubleTimer.gameObject.SetActive(true);
		DoubleImage.gameObject.SetActive(true);
		StartCoroutine( HasDouble() );
	}


	void OnDisable() {
		GameModel.instance.DoubleCoinsStartDelegate -= DoubleCoinsStarted;

		try {
			StopAllCoroutines();
		} catch {}
	}
	
	IEnumerator HasDouble() {
		DoubleTimer.text = GameModel.instance.DoubleCoinTime;

		if(DoubleTimer.text == string.Empty) {
			DoubleTimer.gameObject.SetActive(false);
			DoubleImage.gameObject.SetActive(false);
			yield break;
		}

		yield return new WaitForSeconds(1);

		// Runs again by starting a fresh coroutine, so the label refreshes once a second until the
		// time string is empty.
		StartCoroutine( HasDouble() );
	}

	void Update () {
	}
}
