/*
 * Drives the game's screen flow from one MonoBehaviour: Update reads a GameStateEnum value every
 * frame and calls the matching handler, and the Should* handlers start DOTween slides or fades,
 * park the state at Transitioning, and let a tween's OnComplete set the resting state such as
 * HomeScreen, Playing, Settings or Won. Button presses arrive as strings through Clickity, which
 * logs analytics, spends or buys hints against GameModel, opens popups by name and moves the
 * state. Popups are mostly instantiated from prefabs by openPopup and kept in popupStack, where
 * ShouldTimelineStack decides which one stays visible. Except the shared DownloadCanvas, each
 * popup is destroyed one second after removeFromPopupStack starts animating it out. Other entry
 * points are GameModel callbacks for the daily level and deep links, package download progress,
 * GIF level loading through GifLoader, shake detection while playing, and native sharing, mail and
 * game-services calls through the native plugin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using DG.Tweening;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

public class GameControl : MonoBehaviour {

	/// <summary>
	/// Shake detection runs a low-pass filter over Input.acceleration; these two values only feed
	/// the filter factor below, (1/15) / 1.0 ≈ 0.0667.
	/// </summary>
	private static float accelerometerUpdateInterval = 1.0f / 15.0f;
	private static float lowPassKernelWidthInSeconds = 1.0f;
	/// <summary>
	/// Compared in UpdateAccel against the squared length of the reading minus its smoothed value,
	/// so 10 means a jolt of about 3.16 g (the square root of 10) away from the smoothed vector.
	/// </summary>
	private float shakeDetectionThreshold = 10.0f;
	/// <summary>
	/// Each UpdateAccel call moves lowPassValue about 6.7% of the way toward the latest reading;
	/// the factor is applied once per frame and is not scaled by frame time.
	/// </summary>
	private float lowPassFilterFactor = accelerometerUpdateInterval / lowPassKernelWidthInSeconds; // tweakable
	/// <summary>
	/// Starts at zero, so the filter needs a number of frames to settle on the resting gravity
	/// vector; the initial gap of about 1 g squares to about 1, well below the threshold of 10.
	/// </summary>
	private Vector3 lowPassValue = Vector3.zero;

	[Header("Purchaser")]
	public Purchaser purchaser;

	[Header("Sounds")]
	public SoundObject soundObject;
    /// <summary>
    /// Easing for the full-screen slides between home, gameplay, win, settings and leaderboard;
    /// popup slides in transition use DOTween's default ease, and Pop uses Back eases.
    /// </summary>
    public Ease ease = Ease.OutQuad;

	/// <summary>
	/// StoreCanvasPrefab is what ScreenFromString returns for "Store" and gets instantiated per
	/// visit; coinText labels are refreshed by UpdateCoins; HomeCanvas entries are all deactivated
	/// in StartLoading; MainCanvasItems are switched back on by ShouldGoHome and ForceHome.
	/// </summary>
	[Header("Canvases")]
	public GOHelper StoreCanvasPrefab;
	public GOHelper StoreCanvas;
	public List<CanvasGroup> MainCanvasItems;
	public List<Text> coinText;
	public List<GOHelper> HomeCanvas;


	/// <summary>
	/// Most of these are prefabs that openPopup instantiates on demand, while GameCanvas,
	/// WinScreenCanvas, DownloadCanvas, HomeWrapper, TopBarCanvas and HomeCanvasMain are used
	/// directly as live objects by the state handlers and disableAllBut.
	/// </summary>
	[Header("Pop Up Canvases")]
	public GOHelper GameModeCanvas;
	public GOHelper ProfileCanvas;
	public GOHelper UsernameCanvas;
	public GOHelper FactoryCanvas;
	public GOHelper OnboardCanvas;
	public GOHelper InboxCanvas;
	public GOHelper FactoryShareCanvas;
	public GOHelper CompletedGif;
	public GOHelper CompletedLevels;
	public GOHelper HomeCanvasMain;
	public GOHelper RateCanvas;
	public GOHelper BadRateCanvas;
	public GOHelper HelpCanvas;
	public GOHelper ExternalPermCanvas;
	public GOHelper ShareCanvas;
	public GOHelper HomeWrapper;
	public GameplayViewController GameCanvasPrefab;
	public GameplayViewController GameCanvas;
	public TopBarControl topBarControl;
	public GOHelper DownloadCanvasPrefab;
	public GOHelper DownloadCanvas;
	public GOHelper TopBarCanvas;
	public GOHelper SkipCanvas;
	public GOHelper AskForHelpCanvas;
	public GOHelper LetterCanvas;
	public GOHelper SettingsWrapper;
	public GOHelper SettingsCanvas;
	public LanguageViewController LanguageCanvas;
	public GOHelper CreditsCanvas;
	public WinScreen WinScreenCanvasPrefab;
	public WinScreen WinScreenCanvas;
	public LeaderboardViewController LeaderboardPrefab;
	/// <summary>
	/// Created from LeaderboardPrefab once in StartLoading; the leaderboard transitions only toggle
	/// and slide this single instance.
	/// </summary>
	LeaderboardViewController Leaderboard;

	//the popups under this comment must NOT have ShouldTimelineStack checked in editor
	public GOHelper RemoveAds;
	public GOHelper Problem;
	public GOHelper Connected;
	public GOHelper ConnectFailed;
	public GOHelper Suggestions;
	public GOHelper RestorePurchases;
	public GOHelper RestorePurchasesFailed;
	public GOHelper BigImages;
	public GOHelper Loader;
	public GOHelper NotificationPopup;


	/// <summary>
	/// Index 0 holds the oldest popup and the last index is the top that closePopup removes; Start
	/// replaces the serialized list with an empty one.
	/// </summary>
	[Header("PopUp Stack")]
	public List<GOHelper> popupStack;
	//the popup stack behaves in the following way
	//lets say the popup stack looks like this
	//[Settings, GameMode, Store, factory_share] Settingssettings was open first and factory_share is the last open popup
	//this list means that when factory_share is closed, the last item in the list should be shown, which is Store
	//because the store's ShouldTimelineStack checkbox is checked, which means it should stay in the timeline
	//and be shown after the next last popup is closed
	//the removal process will continue until its found settings, which ShouldTimelineStack is checked but all the others are not
	//the only time a popup shouldnt be stacked like this is when it has no ShouldTimelineStack checked, meaning it will follow the transition set in the editor
	//most of the time, after a popup is removed the last shouldtimelinestack item is restored as active(setActive) just in case it was closed because
	//another could be opened at the same time. and the other one gets closed but the last one should be restored

	Level level;
	/// <summary>
	/// Awake overwrites this public field with the Ads component found on the main camera; the
	/// "Video" button shows a rewarded ad through it.
	/// </summary>
	public Ads ads;
	/// <summary>
	/// Taken from the main camera in Awake and used to play the winning sound in ShouldWin.
	/// </summary>
	SoundObject sound;
	public SocialSharing Socialsharing;
	public GameObject AllDoneText;
	/// <summary>
	/// Backing field for GameState; ShowTutorial writes it directly, which skips the setter and its
	/// change delegate.
	/// </summary>
	GameStateEnum gameState;
	public delegate void GameStateChanged(GameStateEnum newGameState);
	/// <summary>
	/// Fired by the GameState setter on each real change; Awake subscribes the empty handler del,
	/// so the setter's call has a target even when nothing else listens.
	/// </summary>
	public GameStateChanged GameStateChangedDelgate;
    public delegate void ClickityAction(string action);
    /// <summary>
    /// Fired at the start of every Clickity call with the raw button string, before any handling;
    /// Awake subscribes clickdel as a no-op.
    /// </summary>
    public ClickityAction ClickityActionDelgate;
	/// <summary>
	/// Refreshed from GameModel.instance.gameInfo on every Playing frame, so once the win screen is
	/// up it still holds the level that was on screen when Playing last ran; ShareWonLevel reads
	/// its shared_url.
	/// </summary>
	GameInfo last_level_won;

	//the delegates under this comment are just for analytics

	/* general rating, the stars are not important
	 */
	public bool hasBadRated = false;
	/// <summary>
	/// Set from the button names Star1 to Star5 in BadRatingEnum and then passed to RateDelegate;
	/// it stays at its previous value, 0 at first, when the name matches none of them.
	/// </summary>
	public int StartRating = 0;
	public delegate void RateAction(int stars);
	public RateAction RateDelegate;

	/* when the player shares on social networks
	 * string network: FB or TW
	 */
	string Factory_shared_url;
	/// <summary>
	/// Written by ShareFactoryLevel and read by the Factory* buttons in Clickity; the URL carries
	/// the ?notify=1 suffix added there, and the thumbnail is used only by FactoryPinterest.
	/// </summary>
	string Factory_shared_thumbnail;
	public delegate void ShareAppAction(string network);
	public ShareAppAction ShareAppDelegate;

	/* when the player asks for help on WIN screen
	 * string network: FB or TW
	 */
	public delegate void AskForHelpAction(string network);
	public AskForHelpAction AskForHelpDelegate;

	/* when the player clicks download
	 */
	public GameObject DownloadText;
	public Button DownloadButton;
	public Image DownloadProgress;
	/// <summary>
	/// Set when DownloadCallback reports failure; while it is true, later DownloadCallback calls
	/// return at once, until Download clears it for a new attempt.
	/// </summary>
	bool DownloadDidFail = false;

	/* alert for deeplink loading
	 */
	public GOHelper DeeplinkLoader;

	/// <summary>
	/// Receives the instantiated leaderboard's Content in StartLoading and is initialized on the
	/// way into the leaderboard and uninitialized on the way out.
	/// </summary>
	public LeaderboardControl leaderboardControl;
	public GOHelper SettingsPrefab;
	public delegate void ClosePopupAction();
	/// <summary>
	/// Fired at the end of closeAllPopupsEnum once the stack is empty; Awake subscribes closedel so
	/// the call always has a target.
	/// </summary>
	public ClosePopupAction ClosePopupActionDelgate;

	public HighScoreObject highScoreObject;
	List<HighScoreObject> highScoreList;

	/// <summary>
	/// Scratch values for UpdateAccel: the raw reading and its difference from the low-pass value.
	/// </summary>
	Vector3 acceleration;
	Vector3 deltaAcceleration;

	/// <summary>
	/// popupTime is the slide or scale time for popups, and their fades take half of it (0.175 s by
	/// default) except the Fade transition, which takes all of it; sceneChangeTime is the length of
	/// each full-screen slide.
	/// </summary>
	[Header("PopUp Time")]
	public float popupTime = 0.35f;
	public float sceneChangeTime = 0.6f;


	public GifLoader GifLoaderPrefab;
	public GifLoader GifLoaderInstance;

	public RectTransform GameplayWrapper;
	public GameObject GifButton;


	/// <summary>
	/// Stored in PlayerPrefs as 1 or 0 with a default of 1, so it reads true on a fresh install
	/// until something assigns false.
	/// </summary>
	public bool isFirstPackagesView
	{
		get
		{
			return PlayerPrefs.GetInt ("isFirstPackagesView", 1) == 1;
		}
		set
		{
			PlayerPrefs.SetInt ("isFirstPackagesView", value ? 1 : 0);
		}
	}

	/// <summary>
	/// Opens the game-services achievements UI, signing the user in first when needed: a successful
	/// sign-in stores PlayServicesLogin = 1 and calls this method again, which then takes the UI
	/// branch, while a failed sign-in does nothing. When the UI closes, checkGameServiceUser
	/// re-checks the user, so a sign-out made while it was open is written back as
	/// PlayServicesLogin = 0.
	/// </summary>
	void showAchievements ()
	{
		/// Check if service is available.
		if (NPBinding.GameServices.IsAvailable ())
		{
			/// Check if local user is authenticated. If he is not signed-in, ask him for authorization.
			if (NPBinding.GameServices.LocalUser.IsAuthenticated == false)
			{
				NPBinding.GameServices.LocalUser.Authenticate(
					(bool _success, string _error) => 
					{
						if (_success)
						{
							PlayerPrefs.SetInt ("PlayServicesLogin", 1);
							showAchievements ();
						}
				    }
				);
			}
			else
			{
				/// Opens the list of header view controllers corresponds to all the highscore categories.
				NPBinding.GameServices.ShowAchievementsUI(
					(string _onCompletion_error) => 
					{
					
						StartCoroutine (checkGameServiceUser ());
                	}
				);
			}
		}
	}

	void autoLoginGameServices()
	{
	}

	/// <summary>
	/// Waits 0.4 s, then stores PlayServicesLogin = 0 if the service is available and the local
	/// user is no longer authenticated; this coroutine never sets the flag to 1.
	/// </summary>
	IEnumerator checkGameServiceUser ()
	{
		yield return new WaitForSeconds (0.4f);

		if (NPBinding.GameServices.IsAvailable ())
		{
			if (NPBinding.GameServices.LocalUser.IsAuthenticated == false)
			{
				PlayerPrefs.SetInt ("PlayServicesLogin", 0);
				UnityEngine.Debug.Log ("Local user is signed out successfully!");
			}
		}
	}

	/// <summary>
	/// On each resume (pause == false) the stored sign-in flag is re-checked through
	/// checkGameServiceUser.
	/// </summary>
	void OnApplicationPause (bool pause)
	{
		if(pause == false)
		{
			StartCoroutine (checkGameServiceUser ());
		}
	}

	/// <summary>
	/// Asks for sign-in only when the service exists and the user is not yet authenticated; success
	/// stores PlayServicesLogin = 1 and failure only logs the error, while an already signed-in
	/// user causes no call at all.
	/// </summary>
	public void LoginGameServices ()
	{
		/// Check if service is available.
		if (NPBinding.GameServices.IsAvailable ())
		{
			/// Check if local user is authenticated. If he is not signed-in, ask him for authorization.
			if (NPBinding.GameServices.LocalUser.IsAuthenticated == false)
			{
				NPBinding.GameServices.LocalUser.Authenticate(
					(bool _success, string _error) => 
					{
						if (_success)
						{
							PlayerPrefs.SetInt ("PlayServicesLogin", 1);
							UnityEngine.Debug.Log ("Sign-In Successfully");
							UnityEngine.Debug.Log ("Local User Details : " + NPBinding.GameServices.LocalUser.ToString ());
						}
						else
						{
							UnityEngine.Debug.Log ("Sign-In Failed with error " + _error);
						}
					}
				);
			}
		}
	}

	/// <summary>
	/// Signs out through the plugin and clears PlayServicesLogin on success; on failure the stored
	/// flag is left as it was and the error is logged.
	/// </summary>
	public void LogoutGameServices ()
	{
		/// Check if service is available.
		if (NPBinding.GameServices.IsAvailable () == false)
		{
			return;
		}

		NPBinding.GameServices.LocalUser.SignOut
		(
			(bool _success, string _error) => 
			{
				if (_success)
				{
					PlayerPrefs.SetInt ("PlayServicesLogin", 0);
					UnityEngine.Debug.Log ("Local user is signed out successfully!");
				}
				else
				{
					UnityEngine.Debug.Log ("Request to signout local user failed.");
					UnityEngine.Debug.Log (string.Format ("Error= {0}.", _error.GetPrintableString ()));
				}
			}
		);

	}


	/// <summary>
	/// True only for the home, settings and leaderboard states and the transitions between them;
	/// gameplay, daily, factory, win, loading and Transitioning all fall to the default and return
	/// false.
	/// </summary>
	public bool shouldPlayBGM
	{
		get
		{
			switch(GameState)
			{
				case GameStateEnum.HomeScreen:
				case GameStateEnum.ShouldGoHome:
				case GameStateEnum.ShouldGoToSettings:
				case GameStateEnum.Settings:
				case GameStateEnum.ShouldGoHomeFromSettings:
				case GameStateEnum.ShouldGoToLeaderboard:
				case GameStateEnum.ShouldGoHomeFromLeaderboard:
				case GameStateEnum.Leaderboard:
					return true;
				case GameStateEnum.StartLoading:
				case GameStateEnum.DoneLoading:
				case GameStateEnum.ShouldWin:
				case GameStateEnum.ShouldGoHomeFromWin:
				case GameStateEnum.Won:
				case GameStateEnum.ShouldGoToGameplayFromWin:
				default:
					return false;
			}
		}
	}


	public bool FirstWrong
	{
		get
		{
			return GameCanvas.tutorial.FirstWrong;
		}
	}

	/// <summary>
	/// The tutorial GameObject is switched on before ShowFirstWrong is called on it, so the call
	/// runs on an active object.
	/// </summary>
	public void ShowFirstWrong()
	{
		GameCanvas.tutorial.gameObject.SetActive (true);
		GameCanvas.tutorial.ShowFirstWrong();
	}

	/// <summary>
	/// Starts a package only if its ID is in unlockedPackages, compared case-insensitively, so
	/// "Animals" matches "animals". A null list or no match returns without touching any state; on
	/// a match the package is stored on GameModel and Update runs ShouldGoToGameplay on its next
	/// pass.
	/// </summary>
	public void PlayPackage(string PackageID)
	{
		if(GameModel.instance.userInfo.unlockedPackages == null)
		{
			return;
		}

		bool HasIt = false;

		foreach (var item in GameModel.instance.userInfo.unlockedPackages) 
		{
			if (string.Compare(item, PackageID, true) == 0) 
			{
				HasIt = true;
			}
		}

		if(!HasIt)
		{
			return;
		} 


		GameModel.instance.Package = PackageID;
		GameState = GameStateEnum.ShouldGoToGameplay;
		
		//playpack this is the main method for playing packages
	}

	/// <summary>
	/// Works only from the HomeScreen state and only when GameModel has a daily level: the daily
	/// level becomes the current gameInfo, Level builds it, and the next Update runs
	/// ShouldGoToDaily while the top bar shows the daily title.
	/// </summary>
	public void PlayDaily()
	{
		if(GameState == GameStateEnum.HomeScreen && GameModel.instance.DailyLevel != null)
		{
			GameModel.instance.gameInfo = GameModel.instance.DailyLevel;
			level.GetLevel();
			GameState = GameStateEnum.ShouldGoToDaily;

			topBarControl.setDailyText (GameModel.instance.DailyLevel.Title);
		}
	}

	/// <summary>
	/// Counts every entry in popupStack, including timeline popups that are hidden underneath the
	/// top one.
	/// </summary>
	public int PopupCount
	{
		get
		{
			return popupStack.Count;
		}
	}

	/// <summary>
	/// Handler for GameModel.DailyLoadedDelgate, subscribed in Awake: ForceHome sets HomeScreen at
	/// once, which lets PlayDaily, reached through the "DailyLevel" case of Clickity, pass its
	/// HomeScreen check.
	/// </summary>
	void DailyLoaded()
	{
		ForceHome ();
		Clickity ("DailyLevel");
	}

	/// <summary>
	/// Writes the new total into userInfo.coins and copies that value into every label in coinText.
	/// </summary>
	public void UpdateCoins(int newValue)
	{
		GameModel.instance.userInfo.coins = newValue;
		for(int i=0;i<coinText.Count;i++)
		{
			coinText[i].text = GameModel.instance.userInfo.coins.ToString();
		}
	}

	/// <summary>
	/// Opens the native message composer with a localized invitation; iPhone builds read the key
	/// share_mms_ios and other platforms share_mms. No recipients are set and the result is
	/// ignored.
	/// </summary>
	void SendTextMessage()
	{
		MessageShareComposer _shareComposer = new MessageShareComposer ();
		string m_shareMessage = SmartLocalization.LanguageManager.Instance.GetTextValue(Application.platform == RuntimePlatform.IPhonePlayer? "share_mms_ios" : "share_mms");
		_shareComposer.Body = m_shareMessage;
		_shareComposer.ToRecipients = null;
		NPBinding.Sharing.ShowView (_shareComposer, (eShareResult _result) => { 
		});
	}

	/// <summary>
	/// Builds the diagnostic lines for support mails. The device ID line comes first and outside
	/// the try; if any later getter throws, the catch keeps the lines appended before the failure
	/// and drops the rest.
	/// </summary>
	string getEmailBody()
	{
		string body = "\nDevice ID: " + GameModel.instance.DeviceID;
		try{
			body +=  "\nLevel ES: " + GameModel.instance.TotalSpanishLevels;
			body +=  "\nLevel EN: " + GameModel.instance.TotalEnglishLevels;
			body +=  "\nLevel PT: " + GameModel.instance.TotalPortugueseLevels;
			body +=  "\nVersion: " + Application.version;
			body +=  "\nModel: " + SystemInfo.deviceModel;
			body +=  "\nOS: " + SystemInfo.operatingSystem;
		}catch
		{
		}
		return body;
	}

	/// <summary>
	/// Opens a plain-text mail with the localized Suggestions subject, the diagnostic body from
	/// getEmailBody and the support recipient.
	/// </summary>
	void SendSuggestionMail()
	{
		MailShareComposer _shareComposer = new MailShareComposer ();
		_shareComposer.Subject = SmartLocalization.LanguageManager.Instance.GetTextValue("Suggestions");
		_shareComposer.Body = getEmailBody();
		_shareComposer.IsHTMLBody = false;
		_shareComposer.ToRecipients = new string[]{ "help@studio.example" };
		_shareComposer.CCRecipients = null;
		_shareComposer.BCCRecipients = null;
		NPBinding.Sharing.ShowView(_shareComposer, (eShareResult _result) => { 
		});
	}

	/// <summary>
	/// Same composer as SendSuggestionMail, but with the localized Problem subject.
	/// </summary>
	void SendProblemMail()
	{
		MailShareComposer _shareComposer = new MailShareComposer ();
		_shareComposer.Subject = SmartLocalization.LanguageManager.Instance.GetTextValue("Problem");
		_shareComposer.Body = getEmailBody();
		_shareComposer.IsHTMLBody = false;
		_shareComposer.ToRecipients = new string[]{ "help@studio.example" };
		_shareComposer.CCRecipients = null;
		_shareComposer.BCCRecipients = null;
		NPBinding.Sharing.ShowView(_shareComposer, (eShareResult _result) => { 
		});
	}
	
	void ShareURLOnFB()
	{
		FBShareComposer _shareComposer = new FBShareComposer();
        _shareComposer.Text = "m_shareMessage";
        _shareComposer.URL  = "m_shareURL";
		NPBinding.Sharing.ShowView(_shareComposer, (eShareResult _result) => {
		});
	}

	/// <summary>
	/// Shares a localized app invitation on Twitter, choosing the key per platform in the same way
	/// as SendTextMessage.
	/// </summary>
	void ShareTextMessageOnTwitter()
	{
		TwitterShareComposer _shareComposer = new TwitterShareComposer();
		string m_shareMessage = SmartLocalization.LanguageManager.Instance.GetTextValue(Application.platform == RuntimePlatform.IPhonePlayer? "share_twt_ios" : "share_twt");
		_shareComposer.Text = m_shareMessage;
		NPBinding.Sharing.ShowView(_shareComposer, (eShareResult _result) => {
		});
	}



	/// <summary>
	/// When the app loses focus, every running tween jumps to its end and its OnComplete runs, so a
	/// screen change under way finishes at once and its callback sets the resting GameState and
	/// re-enables input.
	/// </summary>
	void OnApplicationFocus(bool focusStatus){

		if(focusStatus == false){
			DOTween.CompleteAll ();
		}
	}

	/// <summary>
	/// No-op handlers subscribed in Awake so that GameStateChangedDelgate and ClickityActionDelgate
	/// always have at least one subscriber.
	/// </summary>
	void del(GameStateEnum newGameState)
	{
	}
    void clickdel(string click)
    {
    }

	/// <summary>
	/// The setter ignores an assignment equal to the current state, so the change delegate fires
	/// once per real change. The Update handlers depend on assignment to move on: ShouldGoHome, for
	/// example, sets Transitioning, so it is not called again on the next frame.
	/// </summary>
	public GameStateEnum GameState
	{
		get
		{
			return gameState;
		}
		set
		{
			if (gameState==value)
			{
				return;
			}
			gameState = value;
			GameStateChangedDelgate (value);
		}
	}

	/// <summary>
	/// Opens a mailto link with no recipient; the localized subject and body are escaped by
	/// MyEscapeURL before being joined into the URL.
	/// </summary>
	void SendEmail()
	{
		string email = "";
		string subject = MyEscapeURL(SmartLocalization.LanguageManager.Instance.GetTextValue("share_email_subject"));
        string body = MyEscapeURL(SmartLocalization.LanguageManager.Instance.GetTextValue(Application.platform == RuntimePlatform.IPhonePlayer? "share_email_body_ios" : "share_email_body"));
		Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
	}


	string MyEscapeURL (string url)
	{
		return WWW.EscapeURL(url).Replace("+","%20");
	}

	//tells the skips value in game, if a value is specified in numChange, skips will be changed accordingly
	//if its negative, RunSkip will take a skip out
	bool RunSkip(int numChange = 0)
	{
		// Spends a skip or only refreshes the counter, after completing any running tweens. The
		// condition reads as (numChange < 0 && Skips <= 0) || numChange >= 0, so a zero or
		// positive numChange only writes Skips to SkipText and returns false, and so does a
		// negative one when no skips are left. With Skips = 2 and numChange = -1, runRevealOne is
		// called once per character of level.answer, Skips drops to 1, the label shows 1 and the
		// result is true.
		DOTween.CompleteAll();
		if(numChange <0 && GameModel.instance.userInfo.Skips <= 0 || numChange >= 0)
		{
			GameCanvas.SkipText.TextInv = GameModel.instance.userInfo.Skips.ToString();
			return false;
		}

		if(numChange <0)
		{
            for(int i = 0; i < level.answer.Length; i++)
                level.runRevealOne();
		}

		GameModel.instance.userInfo.Skips = GameModel.instance.userInfo.Skips + numChange;
		GameCanvas.SkipText.TextInv = GameModel.instance.userInfo.Skips.ToString();

		return true;
	}

	//tells the skips value in game, if a value is specified in numChange, Letters will be changed accordingly
	//if its negative, RunLetters will take a Letters out
	//if it hasent been used up, it will tell the game to reveal a letter
	public bool RunLetter(int numChange = 0)
	{
		// Works like RunSkip but on GameModel.Reveals and LetterText: a negative numChange with at
		// least one reveal calls level.runRevealMulti once, adds numChange to Reveals and returns
		// true, so Reveals 3 with numChange -1 becomes 2. Zero, positive values and an empty
		// balance only refresh the label and return false.
		DOTween.CompleteAll();
		if(numChange <0 && GameModel.instance.Reveals <=0 || numChange >= 0)
		{
			GameCanvas.LetterText.TextInv = GameModel.instance.Reveals.ToString();
			return false;
		}

		if(numChange <0)
		{
			level.runRevealMulti();


		}

		GameModel.instance.Reveals = GameModel.instance.Reveals + numChange;
		GameCanvas.LetterText.TextInv = GameModel.instance.Reveals.ToString();
		return true;
	}

	/// <summary>
	/// Shares the last played level on Twitter when the plugin reports the service available;
	/// otherwise a toast is popped instead.
	/// </summary>
	public void ShareAndWin10Twitter()
	{
		if (!NPBinding.Sharing.IsTwitterShareServiceAvailable())
		{
            ToastController.instance.Pop(string.Empty);
		}
		else
		{
			ShareWonLevel (false);
		}
	}

	/// <summary>
	/// Remembers the level link, with ?notify=1 appended, and its thumbnail for the Factory* share
	/// buttons, and adds a new url to the saved FactoryCreatedLevels list. When url is non-null it
	/// then opens the factory_share popup and hands it the preview images and, if one is given,
	/// the completed thumbnail.
	/// </summary>
	public void ShareFactoryLevel(string url, string thumbnailurl, List<Image> PreviewImages = null, Texture2D thumbnail = null)
	{
		string tmp = PlayerPrefs.GetString ("FactoryCreatedLevels", string.Empty);
		if(tmp != string.Empty)
		{
			tmp += ",";
		}
		if(url != null && !tmp.Contains (url))
		{
			tmp += url;
			PlayerPrefs.SetString ("FactoryCreatedLevels", tmp);
		}

		Factory_shared_url = url + "?notify=1";
		Factory_shared_thumbnail = thumbnailurl;

		if(url != null)
		{
			SharedLevelViewController inbox =openPopup ("factory_share").GetComponent<SharedLevelViewController>();

			inbox.PreviewImages = PreviewImages;

			if(thumbnail != null)
			{
				inbox.CompleteThumbnail = thumbnail;
			}
		}
	}
		


	/// <summary>
	/// Facebook counterpart of ShareAndWin10Twitter, going through the same ShareWonLevel with its
	/// default Facebook flag.
	/// </summary>
	public void ShareAndWin10Facebook()
	{
		if (!NPBinding.Sharing.IsFBShareServiceAvailable())
		{
            ToastController.instance.Pop(string.Empty);
		}
		else
		{
			ShareWonLevel ();
		}
	}

	/// <summary>
	/// Uses the shared_url of last_level_won as both the message text and the link, on Facebook by
	/// default or on Twitter when the flag is false; the composer callback adds 5 to
	/// GameModel.Coins.
	/// </summary>
	void ShareWonLevel(bool isFaceboook = true)
	{
		string m_shareMessage = last_level_won.shared_url;
		Debug.Log ("The level being shared --------> " + m_shareMessage);

		if (isFaceboook)
		{
			FBShareComposer _shareComposer = new FBShareComposer();
			_shareComposer.Text = m_shareMessage;
			_shareComposer.URL  = m_shareMessage;

			NPBinding.Sharing.ShowView(_shareComposer, (eShareResult _result) => {
                GameModel.instance.Coins += 5;
			});
		}
		else
		{
			TwitterShareComposer _shareComposer = new TwitterShareComposer();
			_shareComposer.Text = m_shareMessage;
			_shareComposer.URL  = m_shareMessage;

			NPBinding.Sharing.ShowView(_shareComposer, (eShareResult _result) => {
                GameModel.instance.Coins += 5;
			});
		}
	}

	/// <summary>
	/// Chooses the share image resource by language code: en and ru load one image, and every other
	/// code, listed or not, loads the other.
	/// </summary>
	Texture2D GetShareWinImage()
	{
		string lang = GameModel.instance.Language;

		Debug.Log ("current lang" + lang);
		switch(lang)
		{
			case "en":
			case "ru":
				return Resources.Load ("post_wordie") as Texture2D;
			case "es":
			case "de":
			case "fr":
			case "it":
			case "pt":
			case "ko":
			default:
				return Resources.Load ("post") as Texture2D;
		}
	}


	/// <summary>
	/// Starts BadRatingEnum at most once while hasBadRated stays false; goodRatingEnum also sets
	/// that flag, so after either path this returns at once.
	/// </summary>
	void BadRating(string popup)
	{
		if(hasBadRated)
		{
			return;
		}
		hasBadRated = true;
		StartCoroutine (BadRatingEnum (popup));
	}

	/// <summary>
	/// After one second, maps the button name Star1 to Star5 onto StartRating, closes all popups
	/// and reports the rating through RateDelegate. iPhone builds then go on to the store review
	/// page through goodRating, and other platforms open the BadRating popup.
	/// </summary>
	IEnumerator BadRatingEnum(string popup)
	{
		
		yield return new WaitForSeconds(1);

		if (popup == "Star1") {
			StartRating = 1;
		}
		if (popup == "Star2") {
			StartRating = 2;
		}
		if (popup == "Star3") {
			StartRating = 3;
		}
		if (popup == "Star4") {
			StartRating = 4;
		}
		if (popup == "Star5") {
			StartRating = 5;
		}
		closeAllPopups();
		RateDelegate.Invoke (StartRating);
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			goodRating();
		}
		else
		{
			openPopup("BadRating");

		}
	}

	/// <summary>
	/// Guard for goodRatingEnum; it is false while a redirect is waiting out its one-second delay,
	/// so further star taps in that time start no second redirect.
	/// </summary>
	bool goodRatingDone = true;

	void goodRating()
	{
		StartCoroutine (goodRatingEnum ());
	}

	/// <summary>
	/// Marks the player as rated through hasBadRated, waits one second, closes popups and opens the
	/// store page on Android or iPhone; on other platforms only the popups close.
	/// </summary>
	IEnumerator goodRatingEnum()
	{
		if(!goodRatingDone)
		{
			yield break;
		}
		goodRatingDone = false;
		hasBadRated = true;
		yield return new WaitForSeconds(1);
		closeAllPopups();
		if(Application.platform == RuntimePlatform.Android)
		{
			Application.OpenURL ("market://details?id=com.example.app");
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Application.OpenURL ("http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=APP_STORE_ID&pageNumber=0&sortOrdering=2&type=Purple+Software&mt=8");
		}
		goodRatingDone = true;
	}

	/// <summary>
	/// Coin thresholds that decide whether a player with no hint left sees the hint popup or the
	/// Store: 150 for skips and 30 for letters. Any other name counts as unaffordable, though
	/// Clickity calls this only with these two names.
	/// </summary>
	bool CanAfford(string button)
	{
		if(button == "AskForSkips")
		{
			return GameModel.instance.Coins >= GameModel.SkipPrice;
		}
		if(button == "AskForLetters")
		{
			return GameModel.instance.Coins >= GameModel.RevealPrice;
		}
		return false;
	}

	/// <summary>
	/// Single entry point for UI buttons, identified by string. Each press is announced to
	/// ClickityActionDelgate, sent as an analytics event and stored as the PlayerPrefs key
	/// button_&lt;name&gt; = "1", including the calls this method makes to itself, such as
	/// Clickity("Store"). After that, owned hints are spent, names known to ScreenFromString open
	/// their popup on a cleared stack, and the switch handles actions; a single name can do both.
	/// </summary>
	public void Clickity(string button)
	{
		Debug.Log(button + " is being clicked");
        ClickityActionDelgate.Invoke(button);
		ButtonCLickAnalytics(button);
		PlayerPrefs.SetString("button_" + button,"1");
		// Hint flow for AskForSkips and AskForLetters: an owned hint is used at once and nothing
		// else happens. With 0 skips and 100 coins RunSkip fails and 100 < 150, so the Store opens
		// instead; with 0 skips and 200 coins both checks pass and the name reaches
		// ScreenFromString, which opens the skip popup.
		if(button == "AskForSkips" && RunSkip(-1))
		{
			return;
		}
		if(button == "AskForLetters" && RunLetter(-1))
		{
			return;
		}
		if(button == "AskForSkips" && !CanAfford(button))
		{
			Clickity("Store");
			return;
		}
		if(button == "AskForLetters" && !CanAfford(button))
		{
			Clickity("Store");
			return;
		}

		// closeAllPopups finishes inside its StartCoroutine call because its coroutine does not
		// yield before the stack is empty, so openPopup adds the new popup to an empty stack. A
		// null result, such as Store when the purchaser cannot load it, opens nothing.
		if( ScreenFromString(button) != null)
		{
			closeAllPopups();
			openPopup(button);
		}

		switch(button)
		{
			// Starts loading a GIF level with GoToGif as the callback, then moves to
			// ShouldGoToGifGameplay, whose handler places the game canvas off screen on the next
			// frame while the GIF loads.
			case "gif_play":
				LoadGif(GoToGif);
				GameState = GameStateEnum.ShouldGoToGifGameplay;
				break ;
			case "FAQ":
				Application.OpenURL("http://game.example/faq.html");
				break;
			case "ShareAndWin10Twitter":
				closeAllPopups();
				ShareAndWin10Twitter();
				break;
			case "ShareAndWin10Facebook":
				closeAllPopups();
				ShareAndWin10Facebook();
				break;
			case "LogoutFacebookConfirm":
				closeAllPopups();
				GameModel.instance.LogoutFacebook();
				break;
			case "Connect to Facebook":
				closeAllPopups();
				GameModel.instance.LoginFacebook();
				break;
			case "Star1":
			case "Star2":
			case "Star3":
			case "Star4":
			case "Star5":
				goodRating();
				break;
			case "Video":
				closeAllPopups();
				ads.ShowRewardedAd();
				break;
			case "buy1letters":
				//I have 1 i buy 30 =1
				//I have 1 skips => 0 i buy 30 = 0 i have 29
				closeAllPopups();
				// If GameModel refuses the purchase the Store opens; otherwise RunLetter(-1)
				// reveals letters at once and lowers Reveals by one.
				if(!GameModel.instance.buy1Reveal())
				{
					Clickity("Store");
				}
				else
				{
					RunLetter(-1);
				}
				break;
			case "buy5letters":
				//I have 1 i buy 30 =1
				//I have 1 skips => 0 i buy 30 = 0 i have 29
				closeAllPopups();
				// Same as buy1letters but with the five-reveal purchase; on success, still one
				// RunLetter(-1) call follows.
				if(!GameModel.instance.buy5Reveal())
				{
					Clickity("Store");
				}
				else
				{
					RunLetter(-1);
				}
				break;
			case "buy3skips":
				//I have 1 i buy 30 =1
				//I have 1 skips => 0 i buy 30 = 0 i have 29
				closeAllPopups();
				// A successful buy3Skip is not followed by RunSkip, so no skip is spent here; only
				// a refused purchase changes the screen, by opening the Store.
				if(!GameModel.instance.buy3Skip())
				{
					Clickity("Store");
				}
				break;
			case "buy1skips":
				//I have 1 i buy 30 =1
				//I have 1 skips => 0 i buy 30 = 0 i have 29
				closeAllPopups();
				// Success is followed by RunSkip(-1), which reveals the whole answer one letter at
				// a time and lowers Skips by one.
				if(!GameModel.instance.buy1Skip())
				{
					Clickity("Store");
				}
				else
				{
					RunSkip(-1);
				}
				break;
			case "factory_done":
            case "Play":
				// When GameModel reports no more levels, the completed_levels popup opens through
				// a nested Clickity instead of starting play.
				if(!GameModel.instance.HasMoreLevels)
				{
					Clickity("completed_levels");
				}
				else
				{
					closeAllPopups();
					GameState = GameStateEnum.ShouldGoToGameplay;
				}
				break;
			case "DailyLevel":
				closeAllPopups();
				PlayDaily ();
				break;
			case "BackFromGameplay":
				Debug.Log("BackFromGameplay " + GameState);
				closeAllPopups();
				// Chooses the way home from the current state so the matching slide runs. Any
				// other state, Transitioning included, kills every tween without completing it, so
				// no pending OnComplete can overwrite the new state, and then takes the plain
				// ShouldGoHome slide.
				if(GameState == GameStateEnum.Daily)
				{
					GameState = GameStateEnum.ShouldGoHomeFromDaily;
				}
				else if(GameState == GameStateEnum.Factory)
				{
					GameState = GameStateEnum.ShouldGoHomeFromFactory;
				}
				else if(GameState == GameStateEnum.Playing )
				{
					GameState = GameStateEnum.ShouldGoHome;
				}
				else if(GameState == GameStateEnum.Won )
				{
					GameState = GameStateEnum.ShouldGoHomeFromWin;
				}
				else if(GameState == GameStateEnum.Settings )
				{
					GameState = GameStateEnum.ShouldGoHomeFromSettings;
				}
				else if(GameState == GameStateEnum.Leaderboard )
				{
					GameState = GameStateEnum.ShouldGoHomeFromLeaderboard;
				}
				else
				{
					DOTween.KillAll ();
					GameState = GameStateEnum.ShouldGoHome;
				}
				break;

			case "Settings":
				closeAllPopups();
				GameState = GameStateEnum.ShouldGoToSettings;
				break;
			// Spanish players get the Spanish page and everyone else the default one; the language
			// is lowercased first, so "ES" also matches.
			case "PrivacyPolicy":
				closeAllPopups();
				if(GameModel.instance.Language.ToLower() == "es")
					Application.OpenURL("http://game.example/politica.html");
				else
					Application.OpenURL("http://studio.example/privacy-policy/");
				break;
			case "TermsOfService":
				closeAllPopups();
				if(GameModel.instance.Language.ToLower() == "es")
					Application.OpenURL("http://game.example/terminos.html");
				else
					Application.OpenURL("http://studio.example/terms-of-use/");
				break;
			// Leaves the win screen; ShouldGoToGameplayFromWin then loads and slides in the next
			// level.
			case "Next":
				closeAllPopups();
				GameState = GameStateEnum.ShouldGoToGameplayFromWin;
				break;
			// Replays the tutorial: the top bar is raised, tutorial progress is reset, and
			// ShowTutorial loads the level and sets the state.
			case "Play Tutorial":
				closeAllPopups();
				topBarControl.AllUp();
				GameCanvas.tutorial.ResetTutorial();
				ShowTutorial();
				break;
			// Restores store purchases and also asks GameModel for a bonus.
			case "RestorePurchases":
				closeAllPopups();
				purchaser.RestorePurchases();
				GameModel.instance.RequestBonus();
				break;
			case "GotoPageFacebook":
				closeAllPopups();
				Application.OpenURL("https://www.facebook.com/exampleapp");
				break;
			case "GotoPageTwitter":
				closeAllPopups();
				Application.OpenURL("https://twitter.com/#!/ExampleApp");
				break;
			case "GotoPageInstagram":
				closeAllPopups();
				Application.OpenURL("http://instagram.com/exampleapp");
				break;
			case "Leaderboard":
			// Opening requires FBDone. When it is false, a toast appears only if the player is not
			// logged in to Facebook, so a logged-in player with FBDone still false gets no
			// response.
			if(GameModel.instance.FBDone)
			{
				closeAllPopups();
				GameState = GameStateEnum.ShouldGoToLeaderboard;
			}
			else
			{
				if(!GameModel.instance.FacebookLoggedIn)
				{
					ToastController.instance.Pop("FacebookPopup1");
				}
			}
				break;
			case "ShareAppFacebook":

				// Shares the app link through the Facebook SDK with a localized title and text,
				// then reports the network to ShareAppDelegate.
				FB.ShareLink (new System.Uri ("http://game.example"),
					SmartLocalization.LanguageManager.Instance.GetTextValue ("share_app_name"),
					SmartLocalization.LanguageManager.Instance.GetTextValue (Application.platform == RuntimePlatform.IPhonePlayer ? "share_fb_ios" : "share_fb"));
				ShareAppDelegate.Invoke("Facebook");
				break;
			case "ShareAppTwitter":
					ShareTextMessageOnTwitter();
					ShareAppDelegate.Invoke("Twitter");
				break;
			case "ShareAppSMS":
				SendTextMessage();
				ShareAppDelegate.Invoke("SMS");
				break;
			case "ShareAppMail":
				SendEmail();
				ShareAppDelegate.Invoke("Email");
				break;
			case "ShareAppWhatsApp":
				// Unlike the other ShareApp cases, this one first closes the top popup without
				// animation.
				closePopup(true);
				StartCoroutine(Socialsharing.ShareOnWhatsApp(SmartLocalization.LanguageManager.Instance.GetTextValue(Application.platform == RuntimePlatform.IPhonePlayer ? "share_whats_ios" : "share_whats"), false, null, null, null));
				ShareAppDelegate.Invoke("Whatsapp");
				break;
			// The Help* cases share GameModel.instance.gameInfo.help_url after closing the top
			// popup instantly; each of them except HelpMore reports the network to
			// AskForHelpDelegate.
			case "HelpFacebook":
				closePopup(true);
				StartCoroutine(Socialsharing.ShareOnFB(null, GameModel.instance.gameInfo.help_url, false, null));
				AskForHelpDelegate.Invoke("Facebook");
				break;
			case "HelpTwitter":
				closePopup(true);
				StartCoroutine(Socialsharing.ShareOnTwitter(GameModel.instance.gameInfo.help_url, false, null, null, null));
				AskForHelpDelegate.Invoke("Twitter");
				break;
			case "HelpMore":
				closePopup(true);
				StartCoroutine(Socialsharing.ShareSheet(GameModel.instance.gameInfo.help_url));
				break;
			case "HelpSMS":
				closePopup(true);
				StartCoroutine(Socialsharing.ShareScreenshot(GameModel.instance.gameInfo.help_url, false, "message"));
				AskForHelpDelegate.Invoke("SMS");
				break;
			case "HelpMail":
				closePopup(true);
				StartCoroutine(Socialsharing.ShareOnEMail (SmartLocalization.LanguageManager.Instance.GetTextValue("help_email_subject"), GameModel.instance.gameInfo.help_url, false,null));
				AskForHelpDelegate.Invoke("Email");
				break;
			case "HelpWhatsApp":
				closePopup(true);
				StartCoroutine(Socialsharing.ShareOnWhatsApp(GameModel.instance.gameInfo.help_url, false, null, null, null));
				AskForHelpDelegate.Invoke("Whatsapp");				
				break;
			case "HelpPinterest":
				closePopup(true);
				Socialsharing.ShareOnPinterest(GameModel.instance.gameInfo.help_url, GameModel.instance.gameInfo.thumbnail_url);
				AskForHelpDelegate.Invoke("Pinterest");
				break;
			case "HelpInstagram":
				closePopup(true);
				StartCoroutine(Socialsharing.ShareScreenshot(GameModel.instance.gameInfo.help_url, true, string.Empty));
				AskForHelpDelegate.Invoke("Instagram");
				break;
			case "HelpMessenger":
				closePopup(true);
				StartCoroutine(Socialsharing.ShareScreenshot(GameModel.instance.gameInfo.help_url, true,"facebookMessenger"));
				AskForHelpDelegate.Invoke("facebookMessenger");
				break;

			// The Factory* cases share Factory_shared_url without closing any popup, so
			// factory_share stays open; all of them report to AskForHelpDelegate except
			// FactoryPinterest and FactoryMore.
			case "FactoryFacebook":
				StartCoroutine(Socialsharing.ShareOnFB(null, Factory_shared_url, false, null));
				AskForHelpDelegate.Invoke("Facebook");
				break;
			case "FactoryTwitter":
				StartCoroutine(Socialsharing.ShareOnTwitter(Factory_shared_url, false, null, null, null));
				AskForHelpDelegate.Invoke("Twitter");
				break;
			case "FactorySMS":
				StartCoroutine(Socialsharing.ShareScreenshot(Factory_shared_url, false, "message"));
				AskForHelpDelegate.Invoke("SMS");
				break;
			case "FactoryMail":
				StartCoroutine(Socialsharing.ShareOnEMail (SmartLocalization.LanguageManager.Instance.GetTextValue("factory_email_subject"), Factory_shared_url, false,null));
				AskForHelpDelegate.Invoke("Email");
				break;
			case "FactoryWhatsApp":
				StartCoroutine(Socialsharing.ShareOnWhatsApp(Factory_shared_url, false, null, null, null));
				AskForHelpDelegate.Invoke("Whatsapp");				
				break;
			case "FactoryMessenger":
				StartCoroutine(Socialsharing.ShareScreenshot(Factory_shared_url, true,"facebookMessenger"));
				AskForHelpDelegate.Invoke("facebookMessenger");
				break;
			case "FactoryPinterest":
				Socialsharing.ShareOnPinterest(Factory_shared_url, Factory_shared_thumbnail);
				break;
			case "FactoryMore":
				StartCoroutine(Socialsharing.ShareSheet(Factory_shared_url));
				break;
			// Sign-in is only started here and popups close right away; its result arrives later
			// through the plugin callback.
			case "LoginGooglePlay":
				LoginGameServices();
				closeAllPopups();
				break;

			case "LogoutGooglePlay":
				LogoutGameServices ();
				closeAllPopups();
				break;

			case "achievements":
				showAchievements();
				break;

			case "RestorePurchasesTitle":
				purchaser.RestorePurchases();		
				break;

			// Button on the download popup; progress and completion come back through
			// DownloadProgressCallback and DownloadCallback.
			case "StartDownload":
				Download ();
				break;
			case "ValoraApensarNotEnjoying":
				break;
			case "ValoraApensarEnjoying":
				break;
			// Closes only the top popup, with its animation.
			case "closePopup":
				closePopup();
				break;
			// Both level ratings go through rateCurrentLevel, which also advances to the next
			// level.
			case "boring_level":
				rateCurrentLevel(true);
				break;
			case "fun_level":
				rateCurrentLevel(false);
				break;

			default:
			break;
		}
	}


	/// <summary>
	/// Sends a like, or with dislike a dislike, for the current level to SocialModel, using
	/// LikeLevel with only the ID when levelType is 7 and LikeLevelClassic with the ID and language
	/// otherwise, then presses Next to leave the win screen.
	/// </summary>
	public void rateCurrentLevel(bool dislike = false)
	{
		if (GameModel.instance.gameInfo.levelType == 7)
		{
			SocialModel.instance.LikeLevel (GameModel.instance.gameInfo.DeepLinkID, dislike);
		}
		else
		{
			SocialModel.instance.LikeLevelClassic (GameModel.instance.gameInfo.idLevel.ToString (), GameModel.instance.gameInfo.Language.ToString(), dislike);
		}

		Clickity ("Next");
	}


	/// <summary>
	/// Hides the button and its text, clears the failure flag and asks GameModel to fetch the
	/// current package; the button is shown again only from DownloadCallback.
	/// </summary>
	void Download()
	{
		DownloadDidFail = false;
		DownloadButton.gameObject.SetActive (false);
		DownloadText.SetActive (false);
		GameModel.instance.DownloadPackage (GameModel.instance.CurrentPackage, DownloadCallback, DownloadProgressCallback);
	}
	/// <summary>
	/// percent goes straight into Image.fillAmount, which Unity clamps to 0..1, so 0.5 draws the
	/// bar half full and any value above 1 shows a full bar.
	/// </summary>
	void DownloadProgressCallback(float percent)
	{
		DownloadProgress.fillAmount = percent;
	}
	/// <summary>
	/// Kills all tweens before switching screens. Success closes popups, toasts PackageDone, starts
	/// gameplay unless already Playing, and resets the button and bar. Failure sets DownloadDidFail
	/// so further callbacks for this attempt are ignored, restores the button, sends the player
	/// home and toasts DownloadFail.
	/// </summary>
	void DownloadCallback(bool didSucceed)
	{
		if(DownloadDidFail)
		{
			return;
		}

		DOTween.KillAll ();
		if (didSucceed)
		{
			closeAllPopups ();
			ToastController.instance.Pop ("PackageDone");

			if (GameState != GameStateEnum.Playing)
			{
				GameState = GameStateEnum.ShouldGoToGameplay;
			}
			DownloadButton.gameObject.SetActive (true);
			DownloadText.SetActive (true);
			DownloadProgress.fillAmount = 0;
			DownloadDidFail = false;
		}
		else
		{
			closeAllPopups ();
			DownloadDidFail = true;
			DownloadButton.gameObject.SetActive (true);
			DownloadText.SetActive (true);
			GameState = GameStateEnum.ShouldGoHome;
			ToastController.instance.Pop ("DownloadFail");
			Debug.Log ("Download Failed");
		}
	}



	/// <summary>
	/// Sends a Unity Analytics custom event named after the button, carrying the player's language,
	/// coin count and stored country, which is "unknown" when none was saved.
	/// </summary>
	void ButtonCLickAnalytics(string ButtonPressed)
	{
		Dictionary<string, object> discription = new Dictionary<string, object> 
		{
			{ "Language",GameModel.instance.userInfo.Language },
			{ "Coins",GameModel.instance.userInfo.coins },
			{ "Country",PlayerPrefs.GetString(GameAnalytics.playerPrefsKey,"unknown") }
		};
		if(ButtonPressed != null)
		{

			UnityEngine.Analytics.Analytics.CustomEvent (ButtonPressed, discription);
		}
	}

	// Use this for initialization
	void Start () {

		// Start runs after Awake: the popup stack begins empty and the first Update sees
		// StartLoading, which builds the initial screens.
		popupStack = new List<GOHelper> ();

		GameState = GameStateEnum.StartLoading;



	}

	/// <summary>
	/// Takes Ads, Level and SoundObject from the main camera, so the main camera must carry all
	/// three, and wires the GameModel callbacks and the no-op delegate subscribers before Start
	/// runs.
	/// </summary>
	void Awake()
	{

		Socialsharing = new SocialSharing ();
		ads = Camera.main.GetComponent<Ads>();
		level = Camera.main.GetComponent<Level> ();
		sound = Camera.main.GetComponent <SoundObject> ();

		GameModel.instance.DailyLoadedDelgate += DailyLoaded;


		GameStateChangedDelgate += del;
        ClickityActionDelgate += clickdel;

		ClosePopupActionDelgate += closedel;

		GameModel.instance.DeepLinkLoadedDelgate += DeepLinkLoadedDelgate;
	}

	/// <summary>
	/// Reacts to a finished deep-link load; the success flag is only logged. From Settings it
	/// starts the slide home and defers the rest to LoadDeepLink; from any other state it forces
	/// home at once, opens the loader popup and starts GIF play.
	/// </summary>
	void DeepLinkLoadedDelgate(bool success)
	{
		Debug.Log("xxxxxxDeepLinkLoadedDelgate " + success);
		if (GameState == GameStateEnum.Settings)
		{
			GameState = GameStateEnum.ShouldGoHomeFromSettings;
			StartCoroutine (LoadDeepLink());
		}
		else
		{
			ForceHome ();
			Clickity ("Loader");
			Clickity ("gif_play");

		}
	}

	/// <summary>
	/// Waits sceneChangeTime + 0.2 s, which is 0.8 s with the default 0.6, so the settings slide is
	/// over before ForceHome snaps the screen; then the same loader and gif_play steps run as on
	/// the direct path.
	/// </summary>
	IEnumerator LoadDeepLink()
	{
		yield return new WaitForSeconds(this.sceneChangeTime+0.2f);
		ForceHome ();
		Clickity ("Loader");
		Clickity ("gif_play");
	}


	void closedel()
	{

	}


	/// <summary>
	/// Per-frame state dispatcher. The Should* handlers move GameState on, usually to
	/// Transitioning, so once that assignment has happened Update does not repeat them, while
	/// resting handlers such as HomeScreen, Playing, Settings and Won poll input each frame. A
	/// state with no case, Leaderboard among them, does nothing here.
	/// </summary>
	void Update () {
		switch (GameState) {
		case GameStateEnum.StartLoading:
			StartLoading ();
			break;
		case GameStateEnum.DoneLoading:
			DoneLoading ();
			break;
		case GameStateEnum.Transitioning:
			Transitioning ();
			break;
		case GameStateEnum.ShouldGoToGameplay:
			ShouldGoToGameplay ();
			break;
		case GameStateEnum.ShouldGoToGifGameplay:
			ShouldGoToGifGameplay ();
			break;
		case GameStateEnum.HomeScreen:
			HomeScreen ();
			break;
		case GameStateEnum.Playing:
			Playing ();
			break;
		case GameStateEnum.ShouldGoHome:
			ShouldGoHome ();
			break;
		case GameStateEnum.ShouldGoToSettings:
			ShouldGoToSettings ();
			break;
		case GameStateEnum.Settings:
			Settings ();
			break;
		case GameStateEnum.ShouldGoHomeFromSettings:
			ShouldGoHomeFromSettings ();
			break;
		case GameStateEnum.ShouldWin:
			ShouldWin ();
			break;
		case GameStateEnum.Won:
			Won ();
			break;
		case GameStateEnum.ShouldGoToGameplayFromWin:
			ShouldGoToGameplayFromWin ();
			break;
		case GameStateEnum.ShouldGoToLeaderboard:
			ShouldGoToLeaderboard ();
			break;
		case GameStateEnum.ShouldGoHomeFromLeaderboard:
			ShouldGoHomeFromLeaderboard ();
			break;
		case GameStateEnum.ShouldGoToDaily:
			ShouldGoToDaily ();
			break;
		case GameStateEnum.Daily:
			Daily ();
			break;
		case GameStateEnum.ShouldWinDaily:
			ShouldWinDaily ();
			break;
		case GameStateEnum.ShouldGoHomeFromDaily:
			ShouldGoHomeFromDaily ();
			break;
		case GameStateEnum.ShouldGoHomeFromWin:
			ShouldGoHomeFromWin ();
			break;
		case GameStateEnum.ShouldGoToFactory:
			ShouldGoToFactory ();
			break;
		case GameStateEnum.Factory:
			Factory ();
			break;
		case GameStateEnum.ShouldGoHomeFromFactory:
			ShouldGoHomeFromFactory ();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Slides the game canvas in from the right while home slides out to the left, with the help
	/// buttons hidden. The state goes straight to Factory instead of Transitioning, so a tap does
	/// not complete the slide early; the OnComplete leaves only GameCanvas active.
	/// </summary>
	void ShouldGoToFactory()
	{
		setInteractable (false);

		GameCanvas.HelpButtons.SetActive (false);
		GameCanvas.SetActive (true);
		// Puts the wrapper one full width to the right of its rest position: a 1080-wide wrapper
		// resting at x 0 starts at x 1080 and slides back to 0.
		GameCanvas.Wrapper.rectTransform.anchoredPosition = 
			new Vector2 (GameCanvas.Wrapper.originalPosition.x + GameCanvas.Wrapper.rectTransform.rect.width, GameCanvas.Wrapper.originalPosition.y);


		GameCanvas.Wrapper.rectTransform.DOAnchorPos (GameCanvas.Wrapper.originalPosition, sceneChangeTime).SetEase (ease).OnComplete (() => 
			{
				GameCanvas.Wrapper.canvasGroup.interactable = true;
				TopBarCanvas.canvasGroup.interactable = true;
				disableAllBut (new List<GOHelper> {GameCanvas});

				HomeCanvasMain.Active = false;
		});


		HomeWrapper.rectTransform.DOAnchorPos (
			new Vector2 (HomeWrapper.originalPosition.x - HomeWrapper.rectTransform.rect.width, HomeWrapper.originalPosition.y),
			sceneChangeTime).SetEase (ease);
		GameState = GameStateEnum.Factory;
	}

	void Factory()
	{
	}

	/// <summary>
	/// Reverse of ShouldGoToFactory: home is placed one width to the left and slides back while the
	/// game canvas slides out to the right; input stays off until the game slide completes and sets
	/// HomeScreen.
	/// </summary>
	void ShouldGoHomeFromFactory()
	{
		disableAllBut (new List<GOHelper> {HomeCanvasMain, GameCanvas});

		setInteractable (false);
		HomeWrapper.rectTransform.anchoredPosition = 
			new Vector2 (HomeWrapper.originalPosition.x - HomeWrapper.rectTransform.rect.width, HomeWrapper.originalPosition.y);

		GameCanvas.Wrapper.rectTransform.DOAnchorPos (
			new Vector2 (GameCanvas.Wrapper.originalPosition.x + GameCanvas.Wrapper.rectTransform.rect.width, GameCanvas.Wrapper.originalPosition.y),
			sceneChangeTime).SetEase (ease).
			OnComplete (() => 
				{
					disableAllBut(new List<GOHelper> {HomeCanvasMain});
					HomeWrapper.canvasGroup.interactable = true;
					TopBarCanvas.canvasGroup.interactable = true;
					GameState = GameStateEnum.HomeScreen;
				});
		HomeWrapper.rectTransform.DOAnchorPos (HomeWrapper.originalPosition, sceneChangeTime).SetEase (ease);
		GameState = GameStateEnum.Transitioning;
	}

	/// <summary>
	/// Same steps as ShouldGoHomeFromFactory, used when leaving a daily level.
	/// </summary>
	void ShouldGoHomeFromDaily()
	{
		disableAllBut (new List<GOHelper> {HomeCanvasMain, GameCanvas});

		setInteractable (false);
		HomeWrapper.rectTransform.anchoredPosition = 
			new Vector2 (HomeWrapper.originalPosition.x - HomeWrapper.rectTransform.rect.width, HomeWrapper.originalPosition.y);

		GameCanvas.Wrapper.rectTransform.DOAnchorPos (
			new Vector2 (GameCanvas.Wrapper.originalPosition.x + GameCanvas.Wrapper.rectTransform.rect.width, GameCanvas.Wrapper.originalPosition.y),
			sceneChangeTime).SetEase (ease).
			OnComplete (() => 
				{
					disableAllBut(new List<GOHelper> {HomeCanvasMain});
					HomeWrapper.canvasGroup.interactable = true;
					TopBarCanvas.canvasGroup.interactable = true;
					GameState = GameStateEnum.HomeScreen;
				});
		HomeWrapper.rectTransform.DOAnchorPos (HomeWrapper.originalPosition, sceneChangeTime).SetEase (ease);
		GameState = GameStateEnum.Transitioning;
	}


	/// <summary>
	/// Resets the win wrapper to its rest position, leaves only HomeCanvasMain active through
	/// disableAllBut and slides home in from the left; the OnComplete restores the game canvas
	/// alpha and puts the win wrapper back at rest for the next win.
	/// </summary>
	void ShouldGoHomeFromWin()
	{
		setInteractable (false);
		WinScreenCanvas.Wrapper.rectTransform.anchoredPosition = WinScreenCanvas.Wrapper.originalPosition;

		disableAllBut (new List<GOHelper> {HomeCanvasMain});

		setInteractable (false);
		HomeWrapper.rectTransform.anchoredPosition = 
			new Vector2 (HomeWrapper.originalPosition.x - HomeWrapper.rectTransform.rect.width, HomeWrapper.originalPosition.y);

		WinScreenCanvas.Wrapper.rectTransform.DOAnchorPos (
			new Vector2 (WinScreenCanvas.Wrapper.originalPosition.x + WinScreenCanvas.Wrapper.rectTransform.rect.width, WinScreenCanvas.Wrapper.originalPosition.y),
			sceneChangeTime).SetEase (ease).
			OnComplete (() => 
				{
					disableAllBut(new List<GOHelper> {HomeCanvasMain});
					HomeWrapper.canvasGroup.interactable = true;
					TopBarCanvas.canvasGroup.interactable = true;
					GameState = GameStateEnum.HomeScreen;
					GameCanvas.Wrapper.canvasGroup.alpha = 1;
					WinScreenCanvas.Wrapper.rectTransform.anchoredPosition = WinScreenCanvas.Wrapper.originalPosition;
				});
		HomeWrapper.rectTransform.DOAnchorPos (HomeWrapper.originalPosition, sceneChangeTime).SetEase (ease);
		GameState = GameStateEnum.Transitioning;
	}

	/// <summary>
	/// Opens the loader popup while a deep link loads and, once loading ends, closes the popup on
	/// top of the stack.
	/// </summary>
	public void LoadingDeepLink(bool loading)
	{
		Debug.Log("the deeplink loading status: " + loading);
		if (loading)
		{
			openPopup("Loader");
		}
		else
		{
			closePopup();
		}
	}

	/// <summary>
	/// Slides into a daily level from home, as ShouldGoToFactory does, but the state is
	/// Transitioning during the slide and becomes Daily in the OnComplete.
	/// </summary>
	void ShouldGoToDaily(bool success = false)
	{
		setInteractable (false);


		GameCanvas.SetActive (true);
		GameCanvas.Wrapper.rectTransform.anchoredPosition = 
			new Vector2 (GameCanvas.Wrapper.originalPosition.x + GameCanvas.Wrapper.rectTransform.rect.width, GameCanvas.Wrapper.originalPosition.y);


		GameCanvas.Wrapper.rectTransform.DOAnchorPos (GameCanvas.Wrapper.originalPosition, sceneChangeTime).SetEase (ease).OnComplete (() => 
			{
				GameCanvas.Wrapper.canvasGroup.interactable = true;
				TopBarCanvas.canvasGroup.interactable = true;
				disableAllBut (new List<GOHelper> {GameCanvas});
				HomeCanvasMain.Active = false;
				GameState = GameStateEnum.Daily;
			});
		HomeWrapper.rectTransform.DOAnchorPos (new Vector2 (HomeWrapper.originalPosition.x - HomeWrapper.rectTransform.rect.width, HomeWrapper.originalPosition.y), sceneChangeTime).SetEase (ease);
		GameState = GameStateEnum.Transitioning;

	}
	void Daily()
	{
	}

	void ShouldGoHomeFromPackages()
	{
	}

	void ShouldGoGameplayFromPackages()
	{
	}
	public IEnumerator ShouldGoToPackagesEnum()
	{
		yield break;
	}
	void Packages()
	{
	}


	/// <summary>
	/// Escape, which is also the Android back button, first clears any open popups; with none open
	/// it quits the application.
	/// </summary>
	void HomeScreen()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if(PopupCount != 0)
			{
				closeAllPopups();
			}
			else
			{
				closeApp ();
			}
		}
	}
	void closeApp()
	{

		Application.Quit();
		Debug.Log ("move to the back");
	}

	/// <summary>
	/// Shows the leaderboard instance created in StartLoading: home slides out to the right, the
	/// leaderboard comes in from the left, and leaderboardControl fills its content.
	/// </summary>
	void ShouldGoToLeaderboard()
	{
		Debug.Log ("ToLeader");
		setInteractable (false);
		Leaderboard.Active = true;

		HomeWrapper.rectTransform.DOAnchorPos (new Vector2 (HomeWrapper.originalPosition.x + HomeWrapper.rectTransform.rect.width, HomeWrapper.originalPosition.y), sceneChangeTime).SetEase (ease).OnComplete(()=>
			{
				HomeWrapper.Active = false;
				HomeWrapper.canvasGroup.interactable = true;
				TopBarCanvas.canvasGroup.interactable = true;
				GameState = GameStateEnum.Leaderboard;
			});

		Leaderboard.Wrapper.rectTransform.anchoredPosition = 
			new Vector2 (Leaderboard.Wrapper.originalPosition.x  - Leaderboard.Wrapper.rectTransform.rect.width, Leaderboard.Wrapper.originalPosition.y);
		Leaderboard.Wrapper.rectTransform.DOAnchorPos (Leaderboard.Wrapper.originalPosition,sceneChangeTime).SetEase (ease);

		leaderboardControl.initialize ();


		GameState = GameStateEnum.Transitioning;
	}
	/// <summary>
	/// Reverse slide: the leaderboard leaves to the left and, on completion, is uninitialized and
	/// hidden as the state returns to HomeScreen.
	/// </summary>
	void ShouldGoHomeFromLeaderboard()
	{
		HomeWrapper.Active = true;
		Debug.Log ("OutLeader");
		setInteractable (false);
		
		Leaderboard.Wrapper.rectTransform.DOAnchorPos (new Vector2 (Leaderboard.Wrapper.originalPosition.x - Leaderboard.Wrapper.rectTransform.rect.width, Leaderboard.Wrapper.originalPosition.y), sceneChangeTime).SetEase (ease).OnComplete (() => 
			{
				leaderboardControl.uninitialize ();
				Leaderboard.Active = false;
				HomeWrapper.canvasGroup.interactable = true;
				TopBarCanvas.canvasGroup.interactable = true;
				GameState = GameStateEnum.HomeScreen;
			});
		HomeWrapper.rectTransform.DOAnchorPos (HomeWrapper.originalPosition, sceneChangeTime).SetEase (ease);
		GameState = GameStateEnum.Transitioning;
	}
	/// <summary>
	/// Moves from the win screen to the next level in one of two ways. When levelType is 7 the
	/// level comes through LoadGif: failure hides the game canvas and goes home from the win
	/// screen, opening completed_levels when the loader reports done, and success feeds the GIF to
	/// GameModel, builds the level and slides it in. Otherwise GameModel.loadLevel supplies the
	/// level and the same slide runs. In both cases the win screen and its answer row slide left
	/// and are then put back at their rest positions.
	/// </summary>
	void ShouldGoToGameplayFromWin()
	{
		setInteractable (false);
        Debug.Log("the level type is " + GameModel.instance.gameInfo.levelType);
        if (GameModel.instance.gameInfo.levelType == 7)
        {

            GameCanvas.Active = true;
            GameState = GameStateEnum.Transitioning;

            GameCanvas.Wrapper.rectTransform.anchoredPosition =
                new Vector2(GameCanvas.Wrapper.originalPosition.x + GameCanvas.Wrapper.rectTransform.rect.width, GameCanvas.Wrapper.originalPosition.y);
            // Tweens still running from the win screen are finished before the GIF load starts.
            DOTween.CompleteAll();
            LoadGif((bool succeeded, bool done) => 
                {
                    if(!succeeded)
                    {
                        GameCanvas.Active = false;
                        GameState = GameStateEnum.ShouldGoHomeFromWin;
                        closeAllPopups();
                        if(done)
                        {
                            Clickity("completed_levels");
                        }
                        return;
                    }
                    GameModel.instance.LoadGif(GifLoaderInstance.Gif, () => {


                            level.GetLevelGif ();
                            closeAllPopups ();
                            GameCanvas.Wrapper.canvasGroup.alpha = 1;
                            GameModel.instance.reloadLevelText ();
                            GameCanvas.HelpButtons.SetActive (true);
                            GameCanvas.Active = true;

                            GameCanvas.Wrapper.canvasGroup.alpha = 1;
                            GameCanvas.Wrapper.rectTransform.anchoredPosition =
                                new Vector2 (GameCanvas.Wrapper.originalPosition.x + GameCanvas.Wrapper.rectTransform.rect.width, GameCanvas.Wrapper.originalPosition.y);


                            GameCanvas.Wrapper.rectTransform.DOAnchorPos (GameCanvas.Wrapper.originalPosition, sceneChangeTime).SetEase (ease).OnComplete (() => 
                                                                                                                                                        {
                                    DOTween.CompleteAll ();
                                    GameCanvas.Wrapper.canvasGroup.interactable = true;
                                    TopBarCanvas.canvasGroup.interactable = true;
                                    GameState = GameStateEnum.Playing;
                                });
                            // The answer row's rest position is captured before it slides, so it
                            // can be restored once the row has left the screen.
                            Vector3 awOriginal = WinScreenCanvas.AnswerOriginalPosition;
                            WinScreenCanvas.AnswerContainer.DOAnchorPos (
                                new Vector2 (WinScreenCanvas.AnswerContainer.anchoredPosition.x - WinScreenCanvas.Wrapper.rectTransform.rect.width, WinScreenCanvas.AnswerContainer.anchoredPosition.y),
                                sceneChangeTime).SetEase (ease).OnComplete (() => 
                                                                            {
                                    WinScreenCanvas.AnswerContainer.anchoredPosition = awOriginal;
                                });
                            WinScreenCanvas.Wrapper.rectTransform.DOAnchorPos (
                                new Vector2 (WinScreenCanvas.Wrapper.originalPosition.x - WinScreenCanvas.Wrapper.rectTransform.rect.width, WinScreenCanvas.Wrapper.originalPosition.y),
                                sceneChangeTime).SetEase (ease).OnComplete (() => 
                                                                            {
                                    WinScreenCanvas.Wrapper.rectTransform.anchoredPosition = WinScreenCanvas.Wrapper.originalPosition;
                                    WinScreenCanvas.gameObject.SetActive (false);
                                });

                        });
                });
        }
        else

        {
            GameState = GameStateEnum.Transitioning;
            GameModel.instance.loadLevel (() => {
                    GameCanvas.Wrapper.canvasGroup.alpha = 1;

                    GameModel.instance.reloadLevelText ();
                    GameCanvas.HelpButtons.SetActive (true);
                    GameCanvas.Active = true;

                    GameCanvas.Wrapper.canvasGroup.alpha = 1;
                    GameCanvas.Wrapper.rectTransform.anchoredPosition =
                        new Vector2 (GameCanvas.Wrapper.originalPosition.x + GameCanvas.Wrapper.rectTransform.rect.width, GameCanvas.Wrapper.originalPosition.y);
                    GameCanvas.Wrapper.rectTransform.DOAnchorPos (GameCanvas.Wrapper.originalPosition, sceneChangeTime).SetEase (ease).OnComplete (() => 
                                                                                                                                                {	
                            DOTween.CompleteAll ();
                            GameCanvas.Wrapper.canvasGroup.interactable = true;
                            TopBarCanvas.canvasGroup.interactable = true;
                            GameState = GameStateEnum.Playing;
                        });

                    GameState = GameStateEnum.Transitioning;

                    Vector3 awOriginal = WinScreenCanvas.AnswerOriginalPosition;
                    WinScreenCanvas.AnswerContainer.DOAnchorPos (
                        new Vector2 (WinScreenCanvas.AnswerContainer.anchoredPosition.x - WinScreenCanvas.Wrapper.rectTransform.rect.width, WinScreenCanvas.AnswerContainer.anchoredPosition.y),
                        sceneChangeTime).SetEase (ease).OnComplete (() => {
                            WinScreenCanvas.AnswerContainer.anchoredPosition = awOriginal;
                        });
                    WinScreenCanvas.Wrapper.rectTransform.DOAnchorPos (
                        new Vector2 (WinScreenCanvas.Wrapper.originalPosition.x - WinScreenCanvas.Wrapper.rectTransform.rect.width, WinScreenCanvas.Wrapper.originalPosition.y),
                        sceneChangeTime).SetEase (ease).OnComplete (() => 
                                                                    {
                            WinScreenCanvas.Wrapper.rectTransform.anchoredPosition = WinScreenCanvas.Wrapper.originalPosition;
                            WinScreenCanvas.gameObject.SetActive (false);
                        });
                });
        }
	}

    /// <summary>
    /// Stores the finished daily level's idDay in PlayerPrefs, hands over to ShouldWin on the next
    /// frame and starts fading the win wrapper in from alpha 0 over 0.35 s.
    /// </summary>
    void ShouldWinDaily()
	{
		PlayerPrefs.SetString ("idDay", GameModel.instance.gameInfo.idDay);
		GameState = GameStateEnum.ShouldWin;
		WinScreenCanvas.Wrapper.canvasGroup.alpha = 0;
		DOTween.To(() => WinScreenCanvas.Wrapper.canvasGroup.alpha , x => WinScreenCanvas.Wrapper.canvasGroup.alpha = x, 1, 0.35f).SetEase(Ease.OutSine);
	}


	/// <summary>
	/// Starts preloading the next GIF 0.45 s after the win screen has finished fading in.
	/// </summary>
	IEnumerator ShouldWinPreloadEnum()
	{
		yield return new WaitForSeconds (0.45f);
		GifLoaderInstance.Preload ();
	}

	/// <summary>
	/// Calls PreWonLevel, fades the win screen in over 0.35 s and only then calls WonLevel and
	/// enters Won. When levelType is 7, an idLevel of -1 reports the win to SocialModel with its
	/// sender and deep-link ID, any other ID asks GifLoaderModel for the next level, the game
	/// canvas stays active under the win screen, and a GIF preload follows. Other levels preload
	/// the next level and show the win screen alone. Any exception closes popups and sends the
	/// player home.
	/// </summary>
	void ShouldWin()
	{
		if (GameModel.instance.gameInfo.levelType == 7)
		{

            if (GameModel.instance.gameInfo.idLevel == -1)
            {
                    SocialModel.instance.WinLevel ( GameModel.instance.gameInfo.Sender,GameModel.instance.gameInfo.DeepLinkID, GameModel.instance.gameInfo.Title, true);
            }
            else
            {
                GifLoaderModel.Instance.GetNextLevel();
            }
			try
			{
					if (GameModel.instance.CompletedLevel >= 15)
					{

						autoLoginGameServices ();
					}
				GameModel.instance.PreWonLevel ();
				disableAllBut (new List<GOHelper>{WinScreenCanvas, GameCanvas});
				WinScreenCanvas.Wrapper.canvasGroup.interactable = true;
				WinScreenCanvas.Wrapper.rectTransform.anchoredPosition = WinScreenCanvas.Wrapper.originalPosition;
				TopBarCanvas.Active = WinScreenCanvas.Active = true;

				level.ToggleAnswersGameObject (false);

				CanvasGroup cg = WinScreenCanvas.Wrapper.canvasGroup;
				DOTween.To (() => cg.alpha, x => cg.alpha = x, 1, 0.35f).SetEase (Ease.OutSine).OnComplete (
					() => 
					{
						GameModel.instance.WonLevel ();
						GameState = GameStateEnum.Won;
						StartCoroutine(ShouldWinPreloadEnum());
					});
		
				GameState = GameStateEnum.Transitioning;
				sound.Play (SoundType.Winning);
			}
			catch
			{
				closeAllPopups ();
				GameState = GameStateEnum.ShouldGoHome;
			}
		}
		else
		{
			try
			{
					if (GameModel.instance.CompletedLevel >= 15)
					{

						autoLoginGameServices ();
					}
				GameModel.instance.PreWonLevel ();
				GameModel.instance.PreloadLevel (true, true);
				disableAllBut (new List<GOHelper>{WinScreenCanvas});
				WinScreenCanvas.Wrapper.canvasGroup.interactable = true;
				WinScreenCanvas.Wrapper.rectTransform.anchoredPosition = WinScreenCanvas.Wrapper.originalPosition;
				TopBarCanvas.Active = WinScreenCanvas.Active = true;

				level.ToggleAnswersGameObject (false);

				CanvasGroup cg = WinScreenCanvas.Wrapper.canvasGroup;
				DOTween.To (() => cg.alpha, x => cg.alpha = x, 1, 0.35f).SetEase (Ease.OutSine).OnComplete (
					() => 
					{
						GameModel.instance.WonLevel ();
						// UnlockNextPackage runs only when PackageDone is true, because && stops
						// at a false PackageDone.
						if(GameModel.instance.PackageDone && GameModel.instance.UnlockNextPackage(GameModel.instance.CurrentPackage) == string.Empty)
						{

						}
						GameState = GameStateEnum.Won;
					});
		
				GameState = GameStateEnum.Transitioning;
				sound.Play (SoundType.Winning);
			}
			catch
			{
				closeAllPopups ();
				GameState = GameStateEnum.ShouldGoHome;
			}
		}
	}

	/// <summary>
	/// Waits two seconds and then presses Next.
	/// </summary>
	IEnumerator ShouldWinEnum()
	{
		yield return new WaitForSeconds (2);
		Clickity ("Next");
	}
	/// <summary>
	/// Back on the win screen closes popups first; with none open it acts as BackFromGameplay,
	/// which leads to ShouldGoHomeFromWin.
	/// </summary>
	void Won()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if(PopupCount != 0)
			{
				closeAllPopups();
			}
			else
			{
				Clickity ("BackFromGameplay");
			}
		}
	}

	/// <summary>
	/// Turns input on or off for the top bar, game, home, settings, win and download wrappers
	/// together. Each one is null-checked with Unity's == operator, which also treats destroyed
	/// objects as null, so a destroyed settings canvas is skipped; any other exception is
	/// swallowed.
	/// </summary>
	void setInteractable(bool isInteractable)
	{
		try
		{
			if (TopBarCanvas != null)
			{
				TopBarCanvas.canvasGroup.interactable = isInteractable;
			}
			if (GameCanvas != null && GameCanvas.Wrapper != null)
			{
				GameCanvas.Wrapper.canvasGroup.interactable = isInteractable;
			}
			if (HomeWrapper != null)
			{
				HomeWrapper.canvasGroup.interactable = isInteractable;
			}
			if (SettingsWrapper != null)
			{
				SettingsWrapper.canvasGroup.interactable = isInteractable;
			}
			if (WinScreenCanvas != null && WinScreenCanvas.Wrapper != null)
			{
				WinScreenCanvas.Wrapper.canvasGroup.interactable = isInteractable;
			}
			if (DownloadCanvas != null && DownloadCanvas.Wrapper != null)
			{
				DownloadCanvas.Wrapper.canvasGroup.interactable = isInteractable;
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Each visit instantiates a fresh settings screen from SettingsPrefab and points
	/// SettingsCanvas and SettingsWrapper at it. Settings starts one width to the left while home
	/// slides one width to the right, and ShouldGoHomeFromSettings destroys the instance again.
	/// </summary>
	void ShouldGoToSettings()
	{
		setInteractable (false);


		SettingsCanvas = Instantiate (SettingsPrefab.gameObject, Vector3.zero, Quaternion.identity).GetComponent<GOHelper>();
		SettingsCanvas.SetActive(true);
		SettingsWrapper = SettingsCanvas.Wrapper;


		SettingsWrapper.rectTransform.anchoredPosition = 
			new Vector2 (SettingsWrapper.originalPosition.x - SettingsWrapper.rectTransform.rect.width, SettingsWrapper.originalPosition.y);
		HomeWrapper.rectTransform.DOAnchorPos (new Vector2 (HomeWrapper.originalPosition.x + HomeWrapper.rectTransform.rect.width, HomeWrapper.originalPosition.y), sceneChangeTime).SetEase (ease).OnComplete (()=> 
			{
				GameCanvas.Active = false;

				SettingsWrapper.canvasGroup.interactable = true;
				TopBarCanvas.canvasGroup.interactable = true;
				GameState = GameStateEnum.Settings;
			});
		SettingsWrapper.rectTransform.DOAnchorPos (SettingsWrapper.originalPosition,sceneChangeTime).SetEase (ease);
		GameState = GameStateEnum.Transitioning;
	}
	/// <summary>
	/// Escape returns from settings to home.
	/// </summary>
	void Settings()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			GameState = GameStateEnum.ShouldGoHomeFromSettings;
		}
	}
	/// <summary>
	/// Home waits one width to the right and slides back while settings leaves to the left. The
	/// settings object is destroyed in this OnComplete, after the slide, or by ForceHome.
	/// </summary>
	void ShouldGoHomeFromSettings()
	{
		setInteractable (false);


		HomeWrapper.rectTransform.anchoredPosition = 
			new Vector2 (HomeWrapper.originalPosition.x + HomeWrapper.rectTransform.rect.width, HomeWrapper.originalPosition.y);
		SettingsWrapper.rectTransform.DOAnchorPos (new Vector2 (SettingsWrapper.originalPosition.x - SettingsWrapper.rectTransform.rect.width, SettingsWrapper.originalPosition.y), sceneChangeTime).SetEase (ease).OnComplete (()=> 
			{
				GameCanvas.Active = false;

				HomeWrapper.canvasGroup.interactable = true;
				TopBarCanvas.canvasGroup.interactable = true;
				GameState = GameStateEnum.HomeScreen;
                Destroy(SettingsCanvas.gameObject);
			});
		HomeWrapper.rectTransform.DOAnchorPos (HomeWrapper.originalPosition, sceneChangeTime).SetEase (ease);
		GameState = GameStateEnum.Transitioning;
	}
	/// <summary>
	/// Standard slide home from gameplay; when levelType is 7, the next level is preloaded with
	/// both flags false before the slide.
	/// </summary>
	void ShouldGoHome()
	{
		disableAllBut (new List<GOHelper> {HomeCanvasMain, GameCanvas});
		foreach (CanvasGroup c in MainCanvasItems) 
		{
			c.gameObject.SetActive (true);
		}

		if (GameModel.instance.gameInfo.levelType == 7)
		{
				GameModel.instance.PreloadLevel (false, false);
		}
		setInteractable (false);
		HomeWrapper.rectTransform.anchoredPosition = 
			new Vector2 (HomeWrapper.originalPosition.x - HomeWrapper.rectTransform.rect.width, HomeWrapper.originalPosition.y);
		GameCanvas.Wrapper.rectTransform.DOAnchorPos (
			new Vector2 (GameCanvas.Wrapper.originalPosition.x + GameCanvas.Wrapper.rectTransform.rect.width, GameCanvas.Wrapper.originalPosition.y),
			sceneChangeTime).SetEase (ease).
			OnComplete (() => 
				{	
					Debug.Log("ShouldGoHome");
					disableAllBut(new List<GOHelper> {HomeCanvasMain});

					HomeWrapper.canvasGroup.interactable = true;
					TopBarCanvas.canvasGroup.interactable = true;
					GameState = GameStateEnum.HomeScreen;
				});
		HomeWrapper.rectTransform.DOAnchorPos (HomeWrapper.originalPosition, sceneChangeTime).SetEase (ease);
		GameState = GameStateEnum.Transitioning;
	}

	/// <summary>
	/// Snaps to the home screen with no animation: popups close, an open settings screen is
	/// destroyed, main canvas items are re-enabled, input is turned on and disableAllBut leaves
	/// only HomeCanvasMain active. DailyLoaded, GoToGif and the deep-link handlers call it before
	/// opening something new from a known state.
	/// </summary>
	public void ForceHome()
	{
		closeAllPopups ();
		// A settings screen left open is taken down, as the slide home from settings does.
		if (SettingsCanvas != null)
		{
			Destroy (SettingsCanvas.gameObject);
		}
		foreach (CanvasGroup c in MainCanvasItems) 
		{
			c.gameObject.SetActive (true);
		}


		GameModel.instance.PreloadLevel (false, false);
		setInteractable (true);



		HomeWrapper.rectTransform.anchoredPosition = HomeWrapper.originalPosition;
		disableAllBut(new List<GOHelper> {HomeCanvasMain});

		HomeWrapper.canvasGroup.interactable = true;
		TopBarCanvas.canvasGroup.interactable = true;
		GameState = GameStateEnum.HomeScreen;
	}

	/// <summary>
	/// Destroys any GIF loader left from a GIF level, then loads a regular level. The state is
	/// Transitioning from the start, so Update does not call this again while the level loads, and
	/// the slide runs in loadLevel's callback.
	/// </summary>
	void ShouldGoToGameplay()
	{

		if (GifLoaderInstance != null)
		{
			Destroy (GifLoaderInstance.gameObject);
			GifLoaderInstance = null;
		}
		setInteractable (false);
		GameState = GameStateEnum.Transitioning;
		if(GameModel.instance.DailyLevel != null)
		{
			GameModel.instance.PreloadLevel (false, false);
		}
		GameModel.instance.loadLevel (() =>
			{
				closeAllPopups();

				GameCanvas.Wrapper.canvasGroup.alpha = 1;
				GameModel.instance.reloadLevelText ();

				GameCanvas.SetActive(true);
				GameCanvas.HelpButtons.SetActive (true);
				GameCanvas.Wrapper.rectTransform.anchoredPosition = 
					new Vector2 (GameCanvas.Wrapper.originalPosition.x + GameCanvas.Wrapper.rectTransform.rect.width, GameCanvas.Wrapper.originalPosition.y);

				GameCanvas.Wrapper.rectTransform.DOAnchorPos (GameCanvas.Wrapper.originalPosition, sceneChangeTime).SetEase (ease).OnComplete (() => 
					{	


						GameCanvas.Wrapper.canvasGroup.interactable = true;
						TopBarCanvas.canvasGroup.interactable = true;
						disableAllBut(new List<GOHelper> {GameCanvas});

						HomeCanvasMain.Active = false;
						GameState = GameStateEnum.Playing;
					});
				HomeWrapper.rectTransform.DOAnchorPos (new Vector2 (HomeWrapper.originalPosition.x - HomeWrapper.rectTransform.rect.width, HomeWrapper.originalPosition.y), sceneChangeTime).SetEase (ease);
			});
	}
	/// <summary>
	/// While playing, each frame remembers the current level for sharing, checks for a shake and
	/// handles back: popups close if any are open, otherwise the player goes home.
	/// </summary>
	void Playing()
	{
		last_level_won = GameModel.instance.gameInfo;
		UpdateAccel ();
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if(PopupCount != 0)
			{
				closeAllPopups();
			}
			else
			{
				GoHome ();
			}
		}
	}

	void GoHome()
	{
		GameState = GameStateEnum.ShouldGoHome;
	}

	/// <summary>
	/// Sets Active on a fixed set of 13 screens and popups to whether each one appears in g, so a
	/// null or empty list hides all 13. Objects outside that set, such as TopBarCanvas, the
	/// leaderboard or popups like RateCanvas, are left as they are. For example, passing only
	/// HomeCanvasMain keeps home shown and hides the game, win and download canvases.
	/// </summary>
	void disableAllBut(List<GOHelper> g = null)
	{
		if(g == null)
		{
			g = new List<GOHelper> ();
		}
		HomeCanvasMain.Active = g.Contains (HomeCanvasMain);
		GameCanvas.Active = g.Contains (GameCanvas);
		WinScreenCanvas.Active = g.Contains (WinScreenCanvas);
		LetterCanvas.Active = g.Contains (LetterCanvas);
		RemoveAds.Active = g.Contains (RemoveAds);
		Problem.Active = g.Contains (Problem);
		Connected.Active = g.Contains (Connected);
		ConnectFailed.Active = g.Contains (ConnectFailed);
		Suggestions.Active = g.Contains (Suggestions);
		RestorePurchases.Active = g.Contains (RestorePurchases);
		RestorePurchasesFailed.Active = g.Contains (RestorePurchasesFailed);
		BigImages.Active = g.Contains (BigImages);
		DownloadCanvas.Active = g.Contains (DownloadCanvas);
	}

	/// <summary>
	/// First handler after Start: preloads a level, builds the leaderboard instance and hands its
	/// Content to leaderboardControl, and refreshes the skip and letter labels through RunSkip()
	/// and RunLetter() with no change. It then hides everything except HomeCanvasMain, including
	/// every HomeCanvas entry, before moving to DoneLoading.
	/// </summary>
	void StartLoading()
	{
		GameModel.instance.PreloadLevel (true, true);
		setInteractable (false);
		Leaderboard = Instantiate (LeaderboardPrefab, Vector3.zero, Quaternion.identity);
		leaderboardControl.LeaderBoardContainer = Leaderboard.Content;
		Leaderboard.gameObject.SetActive (false);

		RunSkip();
		RunLetter();

		disableAllBut (new List<GOHelper> {HomeCanvasMain});
		foreach (GOHelper g in HomeCanvas) {
			g.Active = false;
		}

		GameState = GameStateEnum.DoneLoading;
	}
	/// <summary>
	/// During a slide, releasing a tap or click completes all tweens so the animation is skipped;
	/// completion runs the OnComplete callbacks that set the next state.
	/// </summary>
	void Transitioning()
	{
		if (Input.GetMouseButtonUp (0))
		{
			DOTween.CompleteAll ();
		}
	}

	/// <summary>
	/// Loads a level for the tutorial and, in the callback, writes the backing field gameState
	/// directly, so GameStateChangedDelgate is not invoked; Update then sees ShouldGoToGameplay on
	/// its next pass.
	/// </summary>
	void ShowTutorial()
	{
		GameModel.instance.loadLevel (() => 
			{
				GameCanvas.Wrapper.rectTransform.anchoredPosition = GameCanvas.Wrapper.originalPosition;
				GameCanvas.tutorial.gameObject.SetActive(true);

				gameState = GameStateEnum.ShouldGoToGameplay;
			});
	}

	/// <summary>
	/// Picks the first screen: if the tutorial must be shown, the game canvas goes straight to
	/// Playing at its rest position with the tutorial on; otherwise the top bar and home are shown
	/// in HomeScreen.
	/// </summary>
	void DoneLoading()
	{
		Debug.Log ("DoneLoading");

		setInteractable (false);
		if (GameCanvas.tutorial.ShouldShowTutorial)
		{
			GameCanvas.Active = true;

			GameCanvas.Wrapper.rectTransform.anchoredPosition = GameCanvas.Wrapper.originalPosition;
			GameCanvas.tutorial.gameObject.SetActive(true);

			GameState = GameStateEnum.Playing;
			GameCanvas.Wrapper.canvasGroup.interactable = true;
			TopBarCanvas.canvasGroup.interactable = true;
		}
		else
		{
			
			TopBarCanvas.Active = HomeCanvasMain.Active = true;


			GameState = GameStateEnum.HomeScreen;

			HomeWrapper.canvasGroup.interactable = true;
			TopBarCanvas.canvasGroup.interactable = true;
		}
	}
	/// <summary>
	/// Cross-fades over sceneChangeTime after delay. Each incoming screen is activated at alpha 0
	/// and faded in, or only activated if it has no CanvasGroup, while the outgoing one fades out.
	/// When the fade ends, the outgoing screen is deactivated, the incoming ones become
	/// interactable and action runs; GameState stays Transitioning unless action changes it.
	/// </summary>
	void changeScene(List<GOHelper> SceneIn, GOHelper SceneOut, float delay, System.Action action = null)
	{
		GameState = GameStateEnum.Transitioning;
		for (int i = 0; i < SceneIn.Count; i++) {
			SceneIn [i].SetActive (true);
			if (SceneIn [i].canvasGroup == null) {
				continue;
			}
			SceneIn [i].canvasGroup.interactable = false;
			SceneIn [i].canvasGroup.alpha = 0;
			CanvasGroup cg1 = SceneIn [i].canvasGroup;
			DOTween.To (() => cg1.alpha, x => cg1.alpha = x, 1, sceneChangeTime).SetDelay (delay).SetEase (Ease.InSine);
		}
		SceneOut.canvasGroup.interactable = false;
		CanvasGroup cg = SceneOut.canvasGroup;
		DOTween.To (() => cg.alpha, x => cg.alpha = x, 0, sceneChangeTime).SetEase (Ease.OutSine).SetDelay (delay).OnComplete (() => 
			{
				SceneOut.Active = false;
				foreach (GOHelper g in SceneIn) {
					if (g.canvasGroup) {
						g.canvasGroup.interactable = true;
					}
				}
				if (action != null) {
					action ();
				}
			});
	}

	/// <summary>
	/// Single-screen overload that wraps SceneIn in a list.
	/// </summary>
	void changeScene(GOHelper SceneIn, GOHelper SceneOut, float delay, System.Action action = null)
	{
		List<GOHelper> SceneList = new List<GOHelper> ();
		SceneList.Add (SceneIn);
		changeScene (SceneList, SceneOut, delay, action);
	}

	public void closePopup()
	{
		closePopup(false);
	}
		

	/// <summary>
	/// Removes the top popup, skipping its exit animation when instant is true; an empty stack is a
	/// no-op.
	/// </summary>
	public void closePopup(bool instant)
	{
		Debug.Log ("closePopup " + instant);
		if(PopupCount == 0)
		{
			return;
		}
		removeFromPopupStack (popupStack[popupStack.Count-1], instant);
	}


	public void closeAllPopups()
	{
		StartCoroutine (closeAllPopupsEnum ());
	}

	/// <summary>
	/// Pops from the top until the stack is empty and then fires ClosePopupActionDelgate; nothing
	/// yields before that point, so the stack is already empty when closeAllPopups returns.
	/// </summary>
	IEnumerator closeAllPopupsEnum()
	{
		while (PopupCount != 0)
		{
			removeFromPopupStack (popupStack[PopupCount-1], false);
		}
		ClosePopupActionDelgate.Invoke ();
		yield break;
	}

	/// <summary>
	/// Animates popup out, removes every copy of it from the stack and re-shows the topmost
	/// remaining timeline popup. Every popup except DownloadCanvas, which is reused, has its
	/// GameObject destroyed after one second, leaving time for the 0.35 s default exit; with
	/// popupTime above one second, a popup would be destroyed before its exit finished.
	/// </summary>
	void removeFromPopupStack(GOHelper popup, bool instant)
	{
		Debug.Log ("Remove" + instant);

		if (popup == DownloadCanvas)
		{
		}
		else if (popup == BadRateCanvas )
		{
			Destroy (popup.gameObject, 1);
		}
		else
		{
			Destroy (popup.gameObject, 1);
		}
		transition (popup, false, null, instant);
		while (popupStack.Contains (popup))
		{

			popupStack.Remove (popup);
			//break is not neccesary for this because the loop should only go once
		}

		//after closing the popup, we try to restore the timeline
		for (int i = PopupCount - 1; i >= 0; i--)
		{
			// Example: closing Loader from [Settings(T), Store(T), Loader] leaves [Settings,
			// Store] and reactivates Store, the first timeline entry found from the top.
			if (popupStack[i].ShouldTimelineStack)
			{
				popupStack [i].Active = true;
				break;
			}
		}
	}


	/// <summary>
	/// Adds popup unless it is already present. When both the current top and the new popup have
	/// ShouldTimelineStack, the new one is hidden and inserted at the index of the lowest timeline
	/// entry instead of on top, so [Settings(T), Store(T)] plus GameMode(T) gives [GameMode,
	/// Settings, Store] with GameMode hidden, and the closing loop reactivates Store. In every
	/// other case the popup goes on top.
	/// </summary>
	public void addPopup(GOHelper popup)
	{
		if (!popupStack.Contains (popup))
		{
			if (PopupCount > 0 && popupStack[PopupCount - 1].ShouldTimelineStack && popup.ShouldTimelineStack)
			{
				popup.SetActive (false);
				//we need to add it in the stack so it is shown after the last one on the stack closes

				//find where its needed to insert:
				//if no items in the stack should be in the timeline, then it will be last but the if got you already covered
				//if the last item should not be in the timeline but has a timelline stack, we have to find out where is the last item
				//that should be in the timeline(the if got that covered as well) then we insert in its place.
				//only the right one open at once should be on the stack, so the second last popup would be forgotten
				//example [setting, timeline item(closable), non timelune element/ like googleplay login (will not close)]
				//at the time of wanting to open the timeline element, we will have to loop through the stack until
				// finding setting, which stays in the timelinestack, and insert it there
				int indexToAdd = 0;
				for (int i = 0; i < PopupCount; i++)
				{
					if (popupStack[i].ShouldTimelineStack)
					{
						indexToAdd = i;
						break;
					}
				}
				popupStack.Insert (indexToAdd, popup);
			}
			else
			{
				popupStack.Add (popup);
			}
		}
		for (int i = PopupCount - 1; i >= 0; i--)
		{
			if (popupStack[i].ShouldTimelineStack)
			{
				popupStack [i].Active = true;
				break;
			}
		}
	}

	/// <summary>
	/// Adds an existing GOHelper without instantiating or animating it; closing it through the
	/// stack destroys its GameObject unless it is DownloadCanvas.
	/// </summary>
	public void openPopup(GOHelper popup)
	{
		addPopup (popup);
	}

	/// <summary>
	/// Only "Download" uses the shared DownloadCanvas; every other name, "Loader" included, is
	/// resolved through ScreenFromString, instantiated at scale one, animated in and then pushed.
	/// Unity's Instantiate throws on a null original, so an unknown name or an unavailable Store
	/// fails here; Clickity checks ScreenFromString before calling.
	/// </summary>
	public GOHelper  openPopup(string popup)
	{
		GOHelper reference;
		if(popup == "Loader")
		{
			reference = DeeplinkLoader;
		}
		if(popup == "Download")
		{
			reference = DownloadCanvas;
		}

		if(popup == "Download")
		{
			reference = DownloadCanvas;
		}
		else
		{
			reference = Instantiate(ScreenFromString(popup), Vector3.zero, Quaternion.identity);
			reference.transform.localScale = Vector3.one;
		}

		transition (reference, true);
		addPopup (reference);
		return reference;
	}

	/// <summary>
	/// Maps button and popup names to prefabs. Factory and factory_rematch give OnboardCanvas while
	/// the PlayerPrefs value OnboardCanvas is 0 or unset, and FactoryCanvas otherwise; profile
	/// gives UsernameCanvas when ProfileData.UserName equals "xx"; Store gives null unless the
	/// purchaser exists and can load the store; unknown names give null.
	/// </summary>
	GOHelper ScreenFromString(string popup)
	{
		switch (popup)
		{
			case "Rate":
				return RateCanvas;
			case "Help":
				return HelpCanvas;
            case "ExternalPermRequestpopup":
                return ExternalPermCanvas;
			case "Share":
				return ShareCanvas;
			case "AskForSkips":
				return SkipCanvas;
			case "AskForFriends":
				return AskForHelpCanvas;
			case "AskForLetters":
				return LetterCanvas;
			case "Language":
				return LanguageCanvas;
			case "Credits":
				return CreditsCanvas;
			case "RestorePurchasesSuccess":
				return RestorePurchases;
			case "RestorePurchasesFailed":
				return RestorePurchasesFailed;
			case "Suggestions":
				return Suggestions;
			case "Problem":
				return Problem;
			case "Loader":
				return Loader;
			case "NotificationPopup":
				return NotificationPopup;
			case "Store":
				return purchaser != null && purchaser.CanLoadStore ? StoreCanvasPrefab : null;
			case "Download":
				return DownloadCanvas;
			case "BadRating":
				return BadRateCanvas;
			case "factory_rematch":
			case "Factory":
				return PlayerPrefs.GetInt ("OnboardCanvas", 0) == 0 ? OnboardCanvas : FactoryCanvas;
			case "completed_gif":
				return CompletedGif;
			case "completed_levels":
				return CompletedLevels;
			case "profile":
				return ProfileData.UserName == "xx" ? UsernameCanvas : ProfileCanvas;
			case "inbox":
				return InboxCanvas;
			case "factory_share":
				return FactoryShareCanvas;
			case "GameMode":
				return GameModeCanvas;
			case "username":
				return UsernameCanvas;
			default:
				return null;
		}
	}

	/// <summary>
	/// Plays popup's entry or exit as set in TransitionIn or TransitionOut, after turning input on
	/// for the main wrappers. Slides start or end at y -2000 (Bottom) or 2000 (Top), or x -1500
	/// (Left) or 1500 (Right), keep the other coordinate and take popupTime; Pop scales from or to
	/// zero, and Fade only changes alpha. With instant set, no tween runs and the final state is
	/// applied at once.
	/// </summary>
	public void transition(GOHelper popup, bool isIn, System.Action action = null, bool instant = false)
	{
		setInteractable(true);
		popup.SetActive (true);
		RectTransform rectIn = popup.rectTransform;
		Vector2 v;
		TransitionsEnum transDirection = isIn ? popup.TransitionIn : popup.TransitionOut;
		switch (transDirection) {
		case TransitionsEnum.Bottom:
			v = new Vector2 (popup.Wrapper.rectTransform.anchoredPosition.x, -2000);
			if (instant)
			{
				if (isIn)
				{
					popup.Wrapper.rectTransform.anchoredPosition = popup.Wrapper.originalPosition;
					popup.canvasGroup.alpha = 1;

				}
				else
				{
					popup.canvasGroup.alpha = 0;
					popup.Active = false;
					setInteractable (true);
				}
			}
			else
			{
				if (isIn)
				{
					popup.Wrapper.rectTransform.anchoredPosition = v;
					popup.Wrapper.rectTransform.DOAnchorPos(popup.Wrapper.originalPosition,popupTime);

					// With NeedsFade the popup becomes interactable when its half-length fade
					// ends; without it, interactable is set at once.
					if(popup.NeedsFade)
					{
						popup.canvasGroup.alpha = 0;
						DOTween.To (() => popup.canvasGroup.alpha, x => popup.canvasGroup.alpha = x, 1, popupTime/2).SetEase (Ease.Linear).OnComplete (() => 
							{
								popup.canvasGroup.interactable = true;
							});
					}
					else
					{
						popup.canvasGroup.interactable = true;
					}
				}
				else
				{
					popup.Wrapper.rectTransform.DOAnchorPos(v,popupTime);

					// Only the fading variant deactivates the popup at the end of an animated
					// exit; without NeedsFade the popup stays active at its off-screen position.
					if(popup.NeedsFade)
					{
						DOTween.To (() => popup.canvasGroup.alpha, x => popup.canvasGroup.alpha = x, 0, popupTime/2).SetEase (Ease.Linear).OnComplete (() => 
							{
								popup.Active = false;
								setInteractable (true);
							});
					}
				}
			}
			break;
		case TransitionsEnum.Top:
			v = new Vector2 (popup.Wrapper.rectTransform.anchoredPosition.x, 2000);
			if (instant)
			{
				if (isIn)
				{
					popup.Wrapper.rectTransform.anchoredPosition = popup.Wrapper.originalPosition;
					popup.canvasGroup.alpha = 1;


				}
				else
				{
					popup.canvasGroup.alpha = 0;
					popup.Active = false;
					setInteractable (true);
				}
			}
			else
			{
				if (isIn)
				{
					popup.Wrapper.rectTransform.anchoredPosition = v;
					popup.Wrapper.rectTransform.DOAnchorPos(popup.Wrapper.originalPosition,popupTime);

					if(popup.NeedsFade)
					{
						popup.canvasGroup.alpha = 0;
						DOTween.To (() => popup.canvasGroup.alpha, x => popup.canvasGroup.alpha = x, 1, popupTime/2).SetEase (Ease.Linear).OnComplete (() => 
							{
								popup.canvasGroup.interactable = true;
							});
					}
					else
					{
						popup.canvasGroup.interactable = true;
					}
				}
				else
				{
					popup.Wrapper.rectTransform.DOAnchorPos(v,popupTime);
					if(popup.NeedsFade)
					{
						DOTween.To (() => popup.canvasGroup.alpha, x => popup.canvasGroup.alpha = x, 0, popupTime/2).SetEase (Ease.Linear).OnComplete (() => 
							{
								popup.Active = false;
								setInteractable (true);
							});
					}
				}
			}
			break;
		case TransitionsEnum.Left:
			v = new Vector2 (-1500f, popup.Wrapper.rectTransform.anchoredPosition.y);
			if (instant)
			{
				if (isIn)
				{
					popup.Wrapper.rectTransform.anchoredPosition = popup.Wrapper.originalPosition;
					popup.canvasGroup.alpha = 1;



				}
				else
				{
					popup.canvasGroup.alpha = 0;
					popup.Active = false;
					setInteractable (true);
				}
			}
			else
			{
				if (isIn)
				{
					popup.Wrapper.rectTransform.anchoredPosition = v;
					popup.Wrapper.rectTransform.DOAnchorPos(popup.Wrapper.originalPosition,popupTime);
					if(popup.NeedsFade)
					{
						popup.canvasGroup.alpha = 0;
						DOTween.To (() => popup.canvasGroup.alpha, x => popup.canvasGroup.alpha = x, 1, popupTime/2).SetEase (Ease.Linear).OnComplete (() => 
							{
								popup.canvasGroup.interactable = true;
							});
					}
					else
					{
						popup.canvasGroup.interactable = true;
					}
				}
				else
				{
					popup.Wrapper.rectTransform.DOAnchorPos(v,popupTime);
					if(popup.NeedsFade)
					{
						DOTween.To (() => popup.canvasGroup.alpha, x => popup.canvasGroup.alpha = x, 0, popupTime/2).SetEase (Ease.Linear).OnComplete (() => 
							{
								popup.Active = false;
								setInteractable (true);
							});
					}
				}
			}
			break;
		case TransitionsEnum.Right:
			v = new Vector2 (1500f, popup.Wrapper.rectTransform.anchoredPosition.y);
			if (instant)
			{
				if (isIn)
				{
					popup.Wrapper.rectTransform.anchoredPosition = popup.Wrapper.originalPosition;
					popup.canvasGroup.alpha = 1;


				}
				else
				{
					popup.canvasGroup.alpha = 0;
					popup.Active = false;
					setInteractable (true);
				}
			}
			else
			{
				if (isIn)
				{
					popup.Wrapper.rectTransform.anchoredPosition = v;
					popup.Wrapper.rectTransform.DOAnchorPos(popup.Wrapper.originalPosition,popupTime);
					if(popup.NeedsFade)
					{
						popup.canvasGroup.alpha = 0;
						DOTween.To (() => popup.canvasGroup.alpha, x => popup.canvasGroup.alpha = x, 1, popupTime/2).SetEase (Ease.Linear).OnComplete (() => 
							{
								popup.canvasGroup.interactable = true;
							});
					}
					else
					{
						popup.canvasGroup.interactable = true;
					}

				}
				else
				{
					popup.Wrapper.rectTransform.DOAnchorPos(v,popupTime);
					if(popup.NeedsFade)
					{
						DOTween.To (() => popup.canvasGroup.alpha, x => popup.canvasGroup.alpha = x, 0, popupTime/2).SetEase (Ease.Linear).OnComplete (() => 
							{
								popup.Active = false;
								setInteractable (true);
							});
					}
				}
			}
			break;
		case TransitionsEnum.Fade:
			CanvasGroup canvasIn = popup.canvasGroup;
			if (isIn)
			{
				if(instant)
				{
					canvasIn.alpha = 1;
				}
				else
				{
					canvasIn.alpha = 0;
					DOTween.To (() => canvasIn.alpha, x => canvasIn.alpha = x, 1, popupTime).SetEase (Ease.Linear).OnComplete (() => 
						{
							popup.canvasGroup.interactable = true;
						});
				}
			}
			else
			{
				if(instant)
				{
					canvasIn.alpha = 0;
					popup.Active = false;
					setInteractable (true);

				}
				else
				{
					DOTween.To (() => canvasIn.alpha, x => canvasIn.alpha = x, 0, popupTime).SetEase (Ease.Linear).OnComplete (() => 
						{
							popup.Active = false;
							setInteractable (true);
						});
				}
			}
			break;
		// Pop ignores position and scales the wrapper instead, using OutBack on entry, which
		// overshoots past full size before settling, and InBack on exit.
		case TransitionsEnum.Pop:
			if (instant)
			{
				if (isIn)
				{
					popup.Wrapper.rectTransform.anchoredPosition = popup.Wrapper.originalPosition;
					popup.canvasGroup.alpha = 1;


				}
				else
				{
					popup.canvasGroup.alpha = 0;
					popup.Active = false;
					setInteractable (true);
				}
			}
			else
			{
				if (isIn)
				{
					popup.Wrapper.rectTransform.localScale = Vector3.zero;
					popup.Wrapper.rectTransform.DOScale(Vector3.one,popupTime).SetEase(Ease.OutBack);
					if(popup.NeedsFade)
					{
						popup.canvasGroup.alpha = 0;
						DOTween.To (() => popup.canvasGroup.alpha, x => popup.canvasGroup.alpha = x, 1,popupTime/2).SetEase (Ease.Linear).OnComplete (() => 
							{
								popup.canvasGroup.interactable = true;
							});
					}
					else
					{
						popup.canvasGroup.interactable = true;
					}
				}
				else
				{
					popup.Wrapper.rectTransform.localScale = Vector3.one;
					popup.Wrapper.rectTransform.DOScale(Vector3.zero,popupTime).SetEase(Ease.InBack);
					if(popup.NeedsFade)
					{
						DOTween.To (() => popup.canvasGroup.alpha, x => popup.canvasGroup.alpha = x, 0, popupTime/2).SetEase (Ease.Linear).OnComplete (() => 
							{
								popup.Active = false;
								setInteractable (true);
							});
					}
				}
			}
			break;
		default:
			break;
		}
		// Popups draw above the base canvases in stack order: the first popup opened on an empty
		// stack gets sortingOrder 100 and the next one 101. On close the count still includes the
		// closing popup, because removal happens after this call.
		popup.GetComponent<Canvas> ().sortingOrder = popupStack.Count + 100;
	}



	public void FBLoaded()
	{


	}



	/// <summary>
	/// High-pass shake check: lowPassValue follows the slowly changing gravity direction and
	/// deltaAcceleration is the fast part. With the filter settled at (0, 0, -1), a reading of (3,
	/// 0, -1) gives 3 squared = 9, below 10, while (3.5, 0, -1) gives 12.25 and calls
	/// level.ClearPad(false) because x is positive; each frame above the threshold calls it again.
	/// </summary>
	void UpdateAccel()
	{
		acceleration = Input.acceleration;
		lowPassValue = Vector3.Lerp(lowPassValue, acceleration, lowPassFilterFactor);
		deltaAcceleration = acceleration - lowPassValue;
		if (deltaAcceleration.sqrMagnitude >= shakeDetectionThreshold)
		{
			level.ClearPad (acceleration.x<0);	
			Debug.Log("Shake event detected at time "+acceleration);
		}
	}

	/// <summary>
	/// Reuses a live loader by giving it the new callback and calling Init. A new loader gets the
	/// callback, is parented under GameplayWrapper and copies the RectTransform layout of
	/// GameCanvas.Images[0], so it covers the first image slot, and is then switched on, which runs
	/// its Init; the callback receives (succeeded, done).
	/// </summary>
	public void LoadGif(System.Action<bool, bool> callback)
	{
		if (GifLoaderInstance != null)
		{
			GifLoaderInstance.InitCallback = callback;
			GifLoaderInstance.Init ();
			return;
		}
		GifLoaderInstance = Instantiate (GifLoaderPrefab.gameObject, Vector3.zero, Quaternion.identity).GetComponent<GifLoader>();
		GifLoaderInstance.InitCallback = callback;

		// SetParent with worldPositionStays false keeps local values; scale, pivot, anchors,
		// offsets and size are then overwritten from the template image.
		GifLoaderInstance.transform.SetParent (GameplayWrapper, false);
		RectTransform rt = GifLoaderInstance.GetComponent<RectTransform> ();
		rt.localScale = Vector3.one;
		RectTransform fromRT = GameCanvas.Images [0].GetComponent<RectTransform> ();
		GifLoaderInstance.transform.position = Vector3.zero;
		rt.pivot = fromRT.pivot;
		rt.anchorMax = fromRT.anchorMax;
		rt.anchorMin = fromRT.anchorMin;
		rt.anchoredPosition3D = fromRT.anchoredPosition3D;
		rt.offsetMin = fromRT.offsetMin;
		rt.offsetMax = fromRT.offsetMax;
		rt.sizeDelta = fromRT.sizeDelta;
		GifLoaderInstance.gameObject.SetActive (true);
	}

	/// <summary>
	/// Callback from LoadGif for the gif_play button. A failed load forces the home screen and
	/// stops there; with no loader or no GIF it closes popups and, when the loader reports done,
	/// opens completed_gif.
	/// Otherwise GameModel loads the GIF, and its callback builds the level and slides the game
	/// canvas in from where ShouldGoToGifGameplay placed it, ending in Playing.
	/// </summary>
	void GoToGif(bool didSucceed, bool isDone)
	{
		if (!didSucceed)
		{
			ForceHome ();
			return;
		}
		if(GifLoaderInstance == null || GifLoaderInstance.Gif == null)
		{
		    closeAllPopups ();
			if (isDone)
			{
				GameModel.instance.gameControl.Clickity ("completed_gif");
			}
			return;
		}
		GameModel.instance.LoadGif (GifLoaderInstance.Gif, () => 
			{

				closeAllPopups ();
				level.GetLevelGif ();
				GameModel.instance.reloadLevelText ();

				GameCanvas.Wrapper.rectTransform.DOAnchorPos (GameCanvas.Wrapper.originalPosition, sceneChangeTime).SetEase (ease).OnComplete (() => 
					{	
						GameCanvas.Wrapper.canvasGroup.interactable = true;
						TopBarCanvas.canvasGroup.interactable = true;
						disableAllBut(new List<GOHelper> {GameCanvas});

						HomeCanvasMain.Active = false;
						GameState = GameStateEnum.Playing;
					});
				HomeWrapper.rectTransform.DOAnchorPos (new Vector2 (HomeWrapper.originalPosition.x - HomeWrapper.rectTransform.rect.width, HomeWrapper.originalPosition.y), sceneChangeTime).SetEase (ease);
			}
		);
	}

	/// <summary>
	/// Prepares the gameplay screen for GoToGif: input off, state Transitioning, help buttons on
	/// and the game wrapper placed one width to the right; no tween starts here.
	/// </summary>
	void ShouldGoToGifGameplay()
	{
		setInteractable (false);
		GameState = GameStateEnum.Transitioning;

			GameCanvas.Wrapper.canvasGroup.alpha = 1;
			GameCanvas.SetActive(true);
			GameCanvas.HelpButtons.SetActive (true);
			GameCanvas.Wrapper.rectTransform.anchoredPosition = 
				new Vector2 (GameCanvas.Wrapper.originalPosition.x + GameCanvas.Wrapper.rectTransform.rect.width, GameCanvas.Wrapper.originalPosition.y);
	}
}
