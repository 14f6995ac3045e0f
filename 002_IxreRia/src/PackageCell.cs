/*
 * Drives one level-pack cell in the pack list. initialize stores the PackageInfo, then sets the
 * titles, the cloud image and the button state from GameModel's unlocked packs and level lists.
 * reinit and updateDone later rebuild the cell from the same data. A click plays an unlocked pack,
 * tries a coin purchase for a purchasable one, or opens the Store popup when that purchase fails.
 * Awake must run before initialize, because it looks up the button and the GameControl that
 * initialize and clickity use.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using IxreRia.Promo;
using UnityEngine.UI;


public class PackageCell : MonoBehaviour {

	public List<Text> Title;
	public Image Cloud;
	private PackageInfo package;
	public Image DoneCheck;
	bool isUnlocked = false;
	bool isTutorial;
	Button button;

	GameControl gc;

	bool isInitialized;

	public Sprite LockSprite;
	public Sprite DoneSprite;

	/// <summary>
	/// Does nothing until initialize has run and set package. It counts remaining levels as
	/// numLevels minus the recorded entries, and turns off the Button component when no entries are
	/// recorded. For example, numLevels 20 with 5 entries gives 15 and leaves the button on, while
	/// an unlocked pack with no entry gives 20 and turns it off.
	/// </summary>
	public void updateDone() {
		if (!isInitialized) return;
		reinit ();
		int nohaydone = 0;

		// A finished tutorial cell returns here, leaving its Button component as it was.
		if (isTutorial) {
			if (PlayerPrefs.GetInt ("TutorialDone", 0) == 1) {
				return;
			}
		} 

		if (GameModel.instance.userInfo.unlockedPackages.Contains (package.PackageID)
			&& GameModel.instance.userInfo.Levels.ContainsKey(package.PackageID)) {
			nohaydone = package.numLevels - GameModel.instance.userInfo.Levels [package.PackageID].Count;
		} else if (GameModel.instance.userInfo.unlockedPackages.Contains (package.PackageID)) {
			nohaydone = package.numLevels;
		} 

		if (nohaydone == package.numLevels) {
			button.enabled = false;
		}
	}

	public void reinit() {
			
		isInitialized = true;
		// A pack counts as a tutorial when its ID from the third character on is exactly "0". So
		// "ab0" qualifies and "ab10" does not, and IDs shorter than three characters never do.
		isTutorial = package.PackageID != null && package.PackageID.Length >= 3 &&
		  package.PackageID.Substring (2) == "0";
		for (int i = 0; i < Title.Count; i++) {
			Title[i].text = package.Name;
		}
		isUnlocked = GameModel.instance.userInfo.unlockedPackages.Contains (package.PackageID);
		if (GameModel.instance.userInfo.unlockedPackages.Contains (package.PackageID)) 
		{
			isUnlocked = true;
		}

		Texture2D selectedSprite;
		if (isUnlocked) {
			selectedSprite = Resources.Load("Cloud/"+package.File.ToLower(),  typeof(Texture2D))  as Texture2D;
		} else {
			// Locked packs load the texture with "locked" appended to the file name. If that
			// texture is missing, the previous sprite stays.
			selectedSprite = Resources.Load ("Cloud/" + package.File.ToLower() + "locked", typeof(Texture2D)) as Texture2D;

			// Only locked category 1 packs become non-interactable. Other locked packs stay
			// clickable so clickity can offer them for purchase.
			if(package.Category == 1)
				button.interactable = false;
		} 
		
		if (selectedSprite != null) {
			Cloud.sprite = Sprite.Create(selectedSprite, new Rect (0, 0, selectedSprite.width, selectedSprite.height), new Vector2 (.5f, .5f));
			Cloud.GetComponent<RectTransform> ().localScale = new Vector3 (.5f,.5f,.5f);
			Cloud.SetNativeSize ();
		}
			
		if (isTutorial) {
			if (PlayerPrefs.GetInt ("TutorialDone", 0) == 1) {
				button.interactable = false;
			} 
		} else if (GameModel.instance.userInfo.Levels.ContainsKey (package.PackageID)) {
			if (GameModel.instance.userInfo.Levels [package.PackageID].Count == 0) {
				button.interactable = false;
			}
		} else {

		}
	}

	public void initialize(PackageInfo pack){
		// Set before updateDone runs, because updateDone returns early while this is false.
		isInitialized = true;
		package = pack;
		isTutorial = package.PackageID != null && package.PackageID.Length >= 3 &&
		  package.PackageID.Substring (2) == "0";
		for (int i = 0; i < Title.Count; i++) {
			Title[i].text = pack.Name;
		}
		updateDone ();
		isUnlocked = GameModel.instance.userInfo.unlockedPackages.Contains (package.PackageID);
		if (GameModel.instance.userInfo.unlockedPackages.Contains (package.PackageID)) 
		{
			isUnlocked = true;
		}

		Texture2D selectedSprite;
		if (isUnlocked) {
			selectedSprite = Resources.Load("Cloud/"+package.File.ToLower(),  typeof(Texture2D))  as Texture2D;
		} else {
			selectedSprite = Resources.Load ("Cloud/" + package.File.ToLower() + "locked", typeof(Texture2D)) as Texture2D;

			if(package.Category == 1)
				button.interactable = false;
		} 

		if (selectedSprite != null) {
			Cloud.sprite = Sprite.Create(selectedSprite, new Rect (0, 0, selectedSprite.width, selectedSprite.height), new Vector2 (.5f, .5f));
			Cloud.GetComponent<RectTransform> ().localScale = new Vector3 (.5f,.5f,.5f);
			Cloud.SetNativeSize ();
		}

		if (isTutorial) {
			if (PlayerPrefs.GetInt ("TutorialDone", 0) == 1) {
				button.interactable = false;
			} 
		} else if (GameModel.instance.userInfo.Levels.ContainsKey (package.PackageID)) {
			if (GameModel.instance.userInfo.Levels [package.PackageID].Count == 0) {
				button.interactable = false;
			}
		} else {

		}
	}
		

	void clickity(){
		
		// Packs in a language other than the game's ignore clicks. The comparison ignores case.
		if (!package.Language.ToLower().Equals (GameModel.instance.Language.ToLower())) {
			return;
		}


		if (package == null)
			return;

		if (isTutorial) {
			if (PlayerPrefs.GetInt ("TutorialDone", 0) == 1) {
				return;
			}
		} 
		
		// Unlocked packs still go through UnlockPackage with price 0, and the pack plays only when
		// that call returns true.
		if(isUnlocked && GameModel.instance.UnlockPackage(package.PackageID, 0))
		{
			Debug.Log ("package.PackageID "+package.PackageID);
			gc.PlayPackage (package.PackageID);
		}
		else if (package.CanPurchase == 1) {
			// After a successful coin purchase, only the cloud switches to the unlocked texture.
			// When the purchase fails, the Store popup opens instead.
			if (GameModel.instance.UnlockPackage (package.PackageID, package.Price)) {
				Texture2D selectedSprite = Resources.Load("Cloud/"+package.File.ToLower(),  typeof(Texture2D))  as Texture2D;
				if (selectedSprite != null) {
					Cloud.sprite = Sprite.Create (selectedSprite, new Rect (0, 0, selectedSprite.width, selectedSprite.height), new Vector2 (.5f, .5f));
					Cloud.GetComponent<RectTransform> ().localScale = new Vector3 (.5f,.5f,.5f);
					Cloud.SetNativeSize ();
				}
			}
			else{
				gc.openPopup ("Store");
			}
		}


	}
	// Use this for initialization
	void Awake () {
		button = GetComponent<Button> ();
		button.onClick.AddListener (clickity);
		gc = Camera.main.GetComponent<GameControl> ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
