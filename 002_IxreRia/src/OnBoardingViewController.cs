/*
 * Sets the "OnboardCanvas" PlayerPrefs key to 1 on the first frame the onboarding object is
 * active.
 */
using UnityEngine;

public class OnBoardingViewController : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		PlayerPrefs.SetInt("OnboardCanvas", 1);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
