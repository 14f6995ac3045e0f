/*
 * Tracks presses on a UI element and reports short presses through ClickityEvent, passing this
 * button's number. Timing restarts on pointer down or enter. A press held for a second or more is
 * only logged. While the component is enabled, a no-op handler stays subscribed so the delegate is
 * never null when it is invoked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ImageButtonFactory :MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler {

	public delegate void ClickityDelegate (int num, PressLength length);

	public int ButtonNumber;
	public ClickityDelegate ClickityEvent;

	private bool isHolding = false;
	public bool interactable = true;
	DateTime startTime;

	void del (int num, PressLength length) {}

	public void OnPointerDown(PointerEventData eventData) {
		if (!interactable) { return; }
		startTime = DateTime.Now;
		isHolding = true;
	}
	public void OnPointerEnter(PointerEventData eventData) {
		if (!interactable) { return; }
		startTime = DateTime.Now;
		isHolding = true;
	}
	public void OnPointerExit(PointerEventData eventData) {
		if (!interactable) { return; }
		isHolding = false;
	}
	public void OnPointerUp (PointerEventData eventData) {
		if (!interactable) { return; }
		isHolding = false;

		DateTime endTime = DateTime.Now;
		TimeSpan difference = endTime-startTime;
		// The time is measured from the last down or enter. For example, 1.2 s only logs, while
		// 0.4 s raises a Short press.
		if (difference.TotalMilliseconds >= 1000) { 
			Debug.Log("LONG"); 
		} else {
			ClickityEvent(ButtonNumber, PressLength.Short);
		}
	}

	void Start () {	
	}

	/// <summary>
	/// Subscribing del keeps ClickityEvent non-null, so the call in OnPointerUp always has a
	/// target.
	/// </summary>
	void OnEnable () { ClickityEvent += del; }
	void OnDisable () { ClickityEvent -= del; }
}
