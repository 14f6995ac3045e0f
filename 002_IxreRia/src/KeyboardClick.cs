/*
 * One key of the on-screen letter keyboard. Pressing it tints the key. A Button click asks the
 * Level on the main camera to take the letter, and if the Level accepts, the key stays dimmed and
 * non-interactable until reset or unclickity. isInitialPressed marks a press that began on this
 * key, so dragging off and back on toggles the pressed look only during that press.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class KeyboardClick : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler {

	private Level level;
	private Button Keyboardbutton;
	private bool _isClicked = false;
	private bool isInitialPressed = false;
	/// <summary>
	/// The setter caches the child Text if needed, stores the value uppercased, and ignores null.
	/// </summary>
	public string letter {
		get { return textElement.text; } 
		set { 
			if (textElement == null) {
				textElement = GetComponentInChildren<Text>();
			}
			if (value != null) {
				textElement.text = value.ToUpper();
			}
		}
	}

	public bool isClicked {
		get { return _isClicked; } 
		set {
			// Returns early when the value is unchanged, so the button state and colours are
			// rewritten only on a real change.
			if (_isClicked == value) { return; }
			_isClicked = value;
			if (textElement == null) {
				textElement = GetComponentInChildren<Text>();
			}
			Keyboardbutton.interactable = !_isClicked;
			// The used look has light text and the button image at alpha 53/255. The normal look
			// has dark blue text and an opaque image.
			textElement.color = _isClicked ? new Color(238.0f/255, 243.0f/255, 246.0f/255) : new Color(71.0f/255, 125.0f/255, 163.0f/255);
			Keyboardbutton.image.color = _isClicked? new Color(1.0f, 1.0f, 1.0f, 53.0f/255) : new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}
	}

	private bool _isPressed = false;
	private bool isPressed {
		get { return _isPressed; }
		set {
			_isPressed = value;
			// The pressed look is the same as the used look, but it is skipped for used keys, so
			// releasing a used key does not restore the normal colours.
			if (!isClicked) {
				textElement.color = _isPressed ? new Color(238.0f/255, 243.0f/255, 246.0f/255) : new Color(71.0f/255, 125.0f/255, 163.0f/255);
				Keyboardbutton.image.color = _isPressed ? new Color(1.0f, 1.0f, 1.0f, 53.0f/255) : new Color(1.0f, 1.0f, 1.0f, 1.0f);
			}
		}
	}
	private Text textElement;
	private float transitionTime = 0.05f;


	public void setLetter(string letterVar) {
	}

	public void clickity() {
		// Clicks on a key already taken are ignored.
		if (isClicked) { return; }
		// The Level's answer decides whether the key stays taken.
		isClicked = level.clickKeyboard(this);
	}

	public void reset() {
		isClicked = false;
	}

	public void unclickity() {
		isClicked = false;
	}

	private void enter() {
		if (isClicked) { return; }
		isPressed = true;
		isInitialPressed = true;
	}

	private void exit() {
		if (isClicked) { return; }
		isPressed = false;
	}

	/*****
	 * INPUT
	 *****/
	public void OnPointerDown(PointerEventData eventData) {
		enter();
	}
	public void OnPointerEnter(PointerEventData eventData) {
		// Entering counts only during a press that started on this key.
		if (isInitialPressed) {
			enter();
		}
	}
	public void OnPointerExit(PointerEventData eventData) {
		if (isInitialPressed) {
			exit();
		}
	}

	public void OnPointerUp (PointerEventData eventData) {
		// Release always drops the pressed look and ends the press.
		exit();
		isInitialPressed = false;
	}

	/*****
	 * INITIALIZATION
	 *****/
	void Awake () {
		Keyboardbutton = this.GetComponent<Button>();
		level = Camera.main.GetComponent<Level>();
		textElement = GetComponentInChildren<Text>();
		// Requires a Button on this object and a Level component on the main camera.
		Keyboardbutton.onClick.AddListener(delegate { clickity(); });
	}
}
