/*
 * MonoBehaviour with an empty constructor and empty Start and Update methods.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using IxreRia.Popup;
public class TimedPopupControl : MonoBehaviour {

	public TimedPopupControl(){
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

	}
}
