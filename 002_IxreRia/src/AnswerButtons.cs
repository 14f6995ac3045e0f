/*
 * One answer slot. It takes a letter from a keyboard key (addLetter) when it is open, and gives
 * it back to that key when tapped (clickity). A revealed letter is fixed and stays. setWrong
 * colours the letter red while the filled word is wrong.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnswerButtons : MonoBehaviour {

	public Text text;
	public bool isOpen = true;
	public bool isFixed = false;
	private KeyboardClick key;

	public string letter {
		get { return text.text; }
	}

	void Awake() {
		if (text == null) {
			text = GetComponentInChildren<Text>();
		}
		Button button = GetComponent<Button>();
		if (button != null) {
			button.onClick.AddListener(delegate { clickity(false); });
		}
	}

	/// <summary>Takes the key's letter when the slot is open; a fixed letter (a reveal) stays.</summary>
	public bool addLetter(KeyboardClick newKey, bool fix) {
		if (!isOpen) {
			return false;
		}
		key = newKey;
		text.text = newKey.letter;
		isOpen = false;
		isFixed = fix;
		return true;
	}

	/// <summary>Gives the letter back to its key. A fixed letter is kept.</summary>
	public void clickity(bool silent) {
		if (isOpen || isFixed) {
			return;
		}
		if (key != null) {
			key.unclickity();
		}
		reset();
	}

	public void setWrong(bool isGood) {
		text.color = isGood ? new Color(71.0f/255, 125.0f/255, 163.0f/255) : Color.red;
	}

	public void reset() {
		key = null;
		text.text = string.Empty;
		isOpen = true;
		isFixed = false;
		setWrong(true);
	}
}
