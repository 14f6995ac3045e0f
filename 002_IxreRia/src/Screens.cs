/*
 * Screens and small views that GameControl and its popups drive: the win screen, the top bar,
 * the tutorial, toasts, the shared-level popup, the profile's list of shared levels and the GIF
 * stills picker.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The win canvas; GameControl slides its Wrapper and AnswerContainer.</summary>
public class WinScreen : GOHelper {
	public RectTransform AnswerContainer;
	public Vector2 AnswerOriginalPosition;
}

/// <summary>The bar above the game: the daily title and a GIF level's author.</summary>
public class TopBarControl : MonoBehaviour {
	public Text DailyText;
	public Text AuthorText;

	public void setDailyText(string text) {
		DailyText.text = text;
		DailyText.gameObject.SetActive(true);
	}

	public void SetAuthor(string author) {
		AuthorText.text = author;
		AuthorText.gameObject.SetActive(true);
	}

	/// <summary>Back to the plain bar: no daily title, no author.</summary>
	public void AllUp() {
		DailyText.gameObject.SetActive(false);
		AuthorText.gameObject.SetActive(false);
	}
}

/// <summary>
/// The first play's hints. Shown until the first level is won; the first wrong word shows a
/// hint once. Both are kept in PlayerPrefs.
/// </summary>
public class Tutorial : GOHelper {
	public Text HintText;

	public bool ShouldShowTutorial {
		get { return PlayerPrefs.GetInt("TutorialDone", 0) == 0; }
	}

	public bool FirstWrong {
		get { return PlayerPrefs.GetInt("TutorialFirstWrong", 0) == 0; }
	}

	public void ResetTutorial() {
		PlayerPrefs.DeleteKey("TutorialDone");
		PlayerPrefs.DeleteKey("TutorialFirstWrong");
	}

	public void ShowFirstWrong() {
		PlayerPrefs.SetInt("TutorialFirstWrong", 1);
		HintText.text = "tutorial_first_wrong".Localize();
		Debug.Log("Tutorial: " + HintText.text);
	}

	void OnEnable() {
		if (HintText != null) {
			HintText.text = "tutorial_start".Localize();
			Debug.Log("Tutorial: " + HintText.text);
		}
		if (GameModel.instance != null && GameModel.instance.gameControl != null) {
			GameModel.instance.gameControl.GameStateChangedDelgate += StateChanged;
		}
	}

	void OnDisable() {
		if (GameModel.instance != null && GameModel.instance.gameControl != null) {
			GameModel.instance.gameControl.GameStateChangedDelgate -= StateChanged;
		}
	}

	void StateChanged(GameStateEnum state) {
		if (state == GameStateEnum.ShouldWin) {
			PlayerPrefs.SetInt("TutorialDone", 1);
			gameObject.SetActive(false);
		}
	}
}

/// <summary>Shows a localised message for a while.</summary>
public class ToastController : MonoBehaviour {
	public static ToastController instance;
	public Text Message;
	public float ShowTime = 2f;

	void Awake() {
		instance = this;
	}

	public void Pop(string key) {
		Message.text = key.Localize();
		Debug.Log("Toast: " + Message.text);
		Message.gameObject.SetActive(true);
		CancelInvoke("Hide");
		Invoke("Hide", ShowTime);
	}

	void Hide() {
		Message.gameObject.SetActive(false);
	}
}

/// <summary>The "factory_share" popup: the made level's pictures, shared through GameControl's Factory buttons.</summary>
public class SharedLevelViewController : GOHelper {
	public List<Image> Previews;
	public Image Thumbnail;

	public List<Image> PreviewImages {
		set {
			if (value == null) {
				return;
			}
			for (int i = 0; i < value.Count && i < Previews.Count; i++) {
				Previews[i].sprite = value[i].sprite;
			}
		}
	}

	public Texture2D CompleteThumbnail {
		set {
			Thumbnail.sprite = Sprite.Create(value, new Rect(0, 0, value.width, value.height), new Vector2(0.5f, 0.5f));
		}
	}
}

/// <summary>
/// The "username" popup: OK hands the typed name to SocialModel.ValidUsername. A name the server
/// takes opens the profile with it; an empty or taken name, or no connection, keeps the popup
/// open and a toast says so.
/// </summary>
public class UsernameViewController : GOHelper {
	public InputField Username;

	public void ClickityOK() {
		SocialModel.instance.ValidUsername(Username.text, result => {
			if (result == Booly.True) {
				GameModel.instance.gameControl.Clickity("profile");
			} else {
				ToastController.instance.Pop(result == Booly.False ? "username_taken" : "no_internet");
			}
		});
	}
}

/// <summary>Lists the player's shared levels in the profile.</summary>
public class FeatureCollectionView : MonoBehaviour {
	public RectTransform Content;
	public Text CellPrefab;

	void OnEnable() {
		ReloadView();
	}

	public void ReloadView() {
		foreach (Transform child in Content) {
			Destroy(child.gameObject);
		}
		foreach (SocialLevelData level in SocialModel.instance.LevelsCreated) {
			Text cell = Instantiate(CellPrefab, Content);
			cell.text = level.ToString();
			Debug.Log("Shared level: " + cell.text);
		}
	}
}

/// <summary>The GIF stills to pick from; picking one raises ClickityWithStillDelegate with its texture and url.</summary>
public class GifCollectionViewDataSource : MonoBehaviour {
	public delegate void StillAction(Texture2D tex, string url);
	public StillAction ClickityWithStillDelegate;
	public List<string> Urls = new List<string>();

	public void Pick(int index) {
		StartCoroutine(PickEnum(Urls[index]));
	}

	System.Collections.IEnumerator PickEnum(string url) {
		WWW www = new WWW(url);
		yield return www;
		if (string.IsNullOrEmpty(www.error) && ClickityWithStillDelegate != null) {
			ClickityWithStillDelegate(www.texture, url);
		}
	}
}
