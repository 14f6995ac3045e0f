/***************************************************************
 * Invert the colors of a text on button click                 *
 ***************************************************************/

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// While a press is held, sets every collected Text to inverseColor. Dragging off restores the
/// colour, dragging back on inverts it again, and release restores it.
/// </summary>
public class InvertText : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler {

	private bool isClicked = false;
	private Color initialColor;
	private Text[] t;
	public Color inverseColor;

	/*****
	 * INITIALIZATION
	 *****/
	void Awake() {
		t = this.GetComponents<Text>();
		if (t.Length == 0) {
			t = this.GetComponentsInChildren<Text>();
		}
		// The colour the texts have at rest is the one restored after a press.
		if (t.Length > 0) {
			initialColor = t[0].color;
		}
		setColor(initialColor);
	}

	/*****
	 * INPUT EVENT RESPONSES
	 *****/
	public void OnPointerDown(PointerEventData data) {
		isClicked = true;
		setColor(inverseColor);
	}
	public void OnPointerUp(PointerEventData data) {
		setColor(initialColor);
		isClicked = false;
	}
	public void OnPointerEnter(PointerEventData data){
		// Entering re-inverts only while the press that began here is still held.
		if (!isClicked) { return; }
		setColor(inverseColor);
	}
	public void OnPointerExit(PointerEventData data){
		// Leaving restores only during such a press, so hovering alone never recolours.
		if (!isClicked) { return; }
		setColor(initialColor);
	}


	/*****
	 * METHODS
	 *****/
	private void setColor(Color color) {
		// Guards against no Text having been collected.
		if (t == null) { return; }
		foreach (Text item in t) {
			item.color = color;
		}
	}
}
