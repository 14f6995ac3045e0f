/*
 * Localized label and click forwarder. Awake finds the Text on this object or a child, fills it,
 * and makes clicks send altString, or masterString when altString is empty, to
 * GameControl.Clickity. OnEnable hides the button when GameModel says so, and it ties text refresh
 * to SmartLocalization language changes until OnDisable.
 */
using UnityEngine;

public class LocalizedButton : MonoBehaviour {
	
	public string masterString;
	private GameControl gameControl;
	
	public string altString = string.Empty;

	private UnityEngine.UI.Text t;

	public bool isUpperCase;
	
	void Awake() {
		t = GetComponent<UnityEngine.UI.Text>();
		
		if(t == null) {
			t = GetComponentInChildren<UnityEngine.UI.Text>();
		}

		reloadContent();

		gameControl = Camera.main.GetComponent<GameControl>();
		
		UnityEngine.UI.Button button = GetComponent<UnityEngine.UI.Button>();
		if(button != null) {
			button.onClick.AddListener(() => {
				gameControl.Clickity(altString==string.Empty?masterString:altString);});
		}
	}

	private void languagechanged ( SmartLocalization.LanguageManager languagemanager ){
		reloadContent();
	}

	void OnEnable(){
		if(GameModel.instance != null) {
			// The same key used for clicks decides visibility. A rejected button deactivates
			// itself.
			if(!GameModel.instance.ShowButton(altString==string.Empty?masterString:altString)) {
				gameObject.SetActive(false);
				// OnDisable has already run, so a subscription made now would never be undone.
				return;
			}
		}

		reloadContent();

		SmartLocalization.LanguageManager.Instance.OnChangeLanguage += languagechanged;
	}

	void OnDisable()
	{
		if(SmartLocalization.LanguageManager.HasInstance) {
			// Unsubscribes only while the language manager still exists.
			SmartLocalization.LanguageManager.Instance.OnChangeLanguage -= languagechanged;
		}
	}

	public void reloadContent() {
		if(t != null) {
			try {
				string localized;

				// Looks up masterString and optionally upper-cases it. The Text is written only
				// when the value differs, and lookup errors leave the text unchanged.
				if(!isUpperCase) {
					localized = SmartLocalization.LanguageManager.Instance.GetTextValue(masterString);
				} else {
					localized = SmartLocalization.LanguageManager.Instance.GetTextValue(masterString).ToUpper ();
				}

				if(localized != t.text) {
					t.text = localized;
				}
			} catch {
			}
		}else {
			Debug.Log ("error with " + masterString);
		}
	}
}
