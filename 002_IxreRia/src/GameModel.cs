/*
 * The game's model. Keeps the player's progress (UserInfo: coins, skips, reveals, unlocked packs,
 * the levels still to play in each unlocked pack, language) in PlayerPrefs, reads the package list and each pack's
 * levels from Resources (or from a pack downloaded into persistentDataPath), and hands the level
 * to play to GameControl as gameInfo. Hints and packs are bought with coins; a purchase the
 * player cannot afford is refused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class GameModel : MonoBehaviour {

	public static GameModel instance;

	public static Dictionary<string, int> friendScores = new Dictionary<string, int>();
	public static Dictionary<string, string> friendNames = new Dictionary<string, string>();
	public static List<KeyValuePair<string, int>> friendScoresList = new List<KeyValuePair<string, int>>();

	public const int RevealPrice = 30;
	public const int FiveRevealPrice = 120;
	public const int SkipPrice = 150;
	public const int ThreeSkipPrice = 400;

	public GameControl gameControl;
	public Camera BlurCamera;
	public GameInfo gameInfo = new GameInfo();
	public GameInfo DailyLevel;
	public PackagesInfo packages;
	public UserInfo userInfo;
	public GifInfo ActiveDeepLink;
	public string Package = string.Empty;

	public delegate void CoinChanged();
	public CoinChanged CoinChangedDelegate;
	public delegate void DoubleCoinsStart();
	public DoubleCoinsStart DoubleCoinsStartDelegate;
	public delegate void LanguageChange(string language);
	public LanguageChange LanguageChangeDelegate;
	public delegate void DailyLoaded();
	public DailyLoaded DailyLoadedDelgate;
	public delegate void DeepLinkLoaded(bool success);
	public DeepLinkLoaded DeepLinkLoadedDelgate;
	public delegate void FacebookLogin();
	public FacebookLogin FacebookLoginDelegate;

	const string UserInfoKey = "GameModelUserInfo";

	void Awake() {
		instance = this;
		if (gameControl == null) {
			gameControl = GetComponent<GameControl>();
		}
		string saved = PlayerPrefs.GetString(UserInfoKey, string.Empty);
		userInfo = saved == string.Empty ? new UserInfo() : JsonUtility.FromJson<UserInfo>(saved);
		loadPackage();
		PlayerPrefs.SetInt("GameModelNumLaunches", NumLaunches + 1);
		SmartLocalization.LanguageManager.Instance.ChangeLanguage(userInfo.Language);
	}

	void Start() {
		TextAsset daily = Resources.Load<TextAsset>("Daily");
		if (daily != null) {
			DailyLevel = JsonUtility.FromJson<GameInfo>(daily.text);
			DailyLevel.images = LoadImages(DailyLevel.filePrefix, 4);
			// GameControl.ShouldWinDaily keeps the won daily's idDay: that daily is not offered again.
			if (PlayerPrefs.GetString("idDay", string.Empty) == DailyLevel.idDay) {
				DailyLevel = null;
			}
		}
		GifLoaderModel.Instance.Preload();
	}

	public void Save() {
		PlayerPrefs.SetString(UserInfoKey, JsonUtility.ToJson(userInfo));
	}

	/*****
	 * WALLET
	 *****/
	public int Coins {
		get { return userInfo.coins; }
		set {
			userInfo.coins = value;
			Save();
			if (CoinChangedDelegate != null) {
				CoinChangedDelegate();
			}
		}
	}

	public int Skips {
		get { return userInfo.Skips; }
		set { userInfo.Skips = value; Save(); }
	}

	public int Reveals {
		get { return userInfo.Reveals; }
		set { userInfo.Reveals = value; Save(); }
	}

	/// <summary>Spends price coins; refuses when the player has fewer.</summary>
	bool Spend(int price) {
		if (Coins < price) {
			Debug.Log("Not enough coins: " + Coins + " < " + price);
			return false;
		}
		Coins -= price;
		return true;
	}

	public bool buy1Reveal() {
		if (!Spend(RevealPrice)) { return false; }
		Reveals += 1;
		return true;
	}

	public bool buy5Reveal() {
		if (!Spend(FiveRevealPrice)) { return false; }
		Reveals += 5;
		return true;
	}

	public bool buy1Skip() {
		if (!Spend(SkipPrice)) { return false; }
		Skips += 1;
		return true;
	}

	public bool buy3Skip() {
		if (!Spend(ThreeSkipPrice)) { return false; }
		Skips += 3;
		return true;
	}

	/// <summary>Coins a won level is worth are multiplied by this (a bought multiplier, doubled while double coins run).</summary>
	public int CoinMultiplier {
		get { return PlayerPrefs.GetInt("GameModelCoinMultiplier", 1) * (DoubleCoins ? 2 : 1); }
		set { PlayerPrefs.SetInt("GameModelCoinMultiplier", value); }
	}

	public bool DoubleCoins {
		get { return DoubleCoinsEnd > DateTime.UtcNow; }
	}

	DateTime DoubleCoinsEnd {
		get { return new DateTime(long.Parse(PlayerPrefs.GetString("GameModelDoubleCoinsEnd", "0")), DateTimeKind.Utc); }
	}

	/// <summary>Time left on double coins, as h:mm:ss.</summary>
	public string DoubleCoinTime {
		get {
			TimeSpan left = DoubleCoinsEnd - DateTime.UtcNow;
			return left.TotalSeconds > 0 ? string.Format("{0}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds) : string.Empty;
		}
	}

	public void StartDoubleCoins(long seconds) {
		PlayerPrefs.SetString("GameModelDoubleCoinsEnd", DateTime.UtcNow.AddSeconds(seconds).Ticks.ToString());
		if (DoubleCoinsStartDelegate != null) {
			DoubleCoinsStartDelegate();
		}
	}

	public bool ShouldShowAds {
		get { return PlayerPrefs.GetInt("GameModelShouldShowAds", 1) == 1; }
		set { PlayerPrefs.SetInt("GameModelShouldShowAds", value ? 1 : 0); }
	}

	/*****
	 * PLAYER
	 *****/
	public string Language {
		get { return userInfo.Language; }
		set {
			userInfo.Language = value;
			Save();
			SmartLocalization.LanguageManager.Instance.ChangeLanguage(value);
			if (LanguageChangeDelegate != null) {
				LanguageChangeDelegate(value);
			}
		}
	}

	public int NumLaunches {
		get { return PlayerPrefs.GetInt("GameModelNumLaunches", 0); }
	}

	public string DeviceID {
		get { return SystemInfo.deviceUniqueIdentifier; }
	}

	/// <summary>Levels won in all packs.</summary>
	public int CompletedLevel {
		get { return LevelsWon(p => true); }
	}

	/// <summary>Levels won in the unlocked packs that match: a pack's levels less those still to play.</summary>
	int LevelsWon(Func<PackageInfo, bool> match) {
		return packages.packages.Where(p => match(p) && userInfo.Levels.ContainsKey(p.PackageID))
			.Sum(p => p.numLevels - userInfo.Levels[p.PackageID].Count);
	}

	int TotalLevels(string language) {
		return LevelsWon(p => p.Language.ToLower() == language);
	}
	public int TotalSpanishLevels { get { return TotalLevels("es"); } }
	public int TotalEnglishLevels { get { return TotalLevels("en"); } }
	public int TotalItalianLevels { get { return TotalLevels("it"); } }
	public int TotalPortugueseLevels { get { return TotalLevels("pt"); } }
	public int TotalFrenchLevels { get { return TotalLevels("fr"); } }

	public bool NotificationSayYes {
		get { return PlayerPrefs.GetInt("GameModelNotificationYes", 0) == 1; }
		set { PlayerPrefs.SetInt("GameModelNotificationYes", value ? 1 : 0); }
	}

	public bool NotificationSayNo {
		get { return PlayerPrefs.GetInt("GameModelNotificationNo", 0) == 1; }
		set { PlayerPrefs.SetInt("GameModelNotificationNo", value ? 1 : 0); }
	}

	public void RegisterPush(bool silent) {
		SocialModel.instance.UploadToken("xx");
	}

	public void RequestBonus() {
		Debug.Log("No bonus to restore");
	}

	public bool GetToggle(Toggles toggle) {
		return PlayerPrefs.GetInt("GameModelToggle" + toggle, 0) == 1;
	}

	public void SetSound(bool muted) {
		AudioListener.volume = muted ? 0 : 1;
	}

	public bool ShowButton(string button) {
		return true;
	}

	public IEnumerator IsOnlineConnection(Action<bool> callback) {
		WWW www = new WWW("https://time.example/Time");
		yield return www;
		callback(string.IsNullOrEmpty(www.error));
	}

	/*****
	 * FACEBOOK (the SDK here has no sign-in)
	 *****/
	public bool FBDone = true;
	public bool FacebookLoggedIn {
		get { return Facebook.Unity.FB.IsLoggedIn; }
	}
	public string FBUser = string.Empty;

	public void LoginFacebook() {
		Debug.Log("Facebook sign-in is not available");
		ToastController.instance.Pop("FacebookPopup1");
	}

	public void LogoutFacebook() {
		FBUser = string.Empty;
		if (FacebookLoginDelegate != null) {
			FacebookLoginDelegate();
		}
	}

	/*****
	 * PACKAGES AND LEVELS
	 *****/
	public string CurrentPackage {
		get { return Package; }
	}

	public void loadPackage() {
		packages = JsonUtility.FromJson<PackagesInfo>(Resources.Load<TextAsset>("Packages").text);
		foreach (PackageInfo p in packages.packages) {
			if (p.Price == 0 && p.CanPurchase == 0 && !userInfo.unlockedPackages.Contains(p.PackageID)) {
				Unlock(p.PackageID);
			}
		}
	}

	PackageInfo FindPackage(string id) {
		return packages.packages.FirstOrDefault(p => p.PackageID == id);
	}

	/// <summary>The levels still to play in a pack, as PackageCell reads userInfo.Levels; a pack that is not unlocked has none.</summary>
	List<int> Left(string id) {
		List<int> left;
		return userInfo.Levels.TryGetValue(id, out left) ? left : new List<int>();
	}

	/// <summary>Unlocks a pack: all its levels are still to play.</summary>
	void Unlock(string id) {
		userInfo.unlockedPackages.Add(id);
		userInfo.Levels[id] = Enumerable.Range(0, FindPackage(id).numLevels).ToList();
		Save();
	}

	bool HasLevelsLeft(PackageInfo p) {
		return Left(p.PackageID).Count > 0;
	}

	/// <summary>The pack to play: the chosen one while it has levels left, else the first unlocked pack in the player's language with levels left.</summary>
	PackageInfo PlayingPackage() {
		PackageInfo p = FindPackage(Package);
		if (p != null && HasLevelsLeft(p)) {
			return p;
		}
		p = packages.packages.FirstOrDefault(x => x.Language.ToLower() == Language.ToLower() && HasLevelsLeft(x));
		if (p != null) {
			Package = p.PackageID;
		}
		return p;
	}

	public bool HasMoreLevels {
		get { return PlayingPackage() != null; }
	}

	/// <summary>Index of the next level in the current pack.</summary>
	public int Level {
		get {
			PackageInfo p = FindPackage(Package);
			if (p == null) { return 0; }
			List<int> left = Left(p.PackageID);
			return left.Count > 0 ? left[0] : p.numLevels;
		}
	}

	public bool PackageDone {
		get {
			PackageInfo p = FindPackage(Package);
			return p != null && Left(p.PackageID).Count == 0;
		}
	}

	/// <summary>Unlocks a pack: free when it is unlocked already or costs nothing, else for price coins.</summary>
	public bool UnlockPackage(string id, int price) {
		if (userInfo.unlockedPackages.Contains(id)) {
			return true;
		}
		if (!Spend(price)) {
			return false;
		}
		Unlock(id);
		return true;
	}

	/// <summary>Unlocks the pack after id in the same language; answers its id, or empty when there is none.</summary>
	public string UnlockNextPackage(string id) {
		PackageInfo current = FindPackage(id);
		if (current == null) { return string.Empty; }
		PackageInfo next = packages.packages.Skip(packages.packages.IndexOf(current) + 1).FirstOrDefault(p => p.Language == current.Language);
		if (next == null) { return string.Empty; }
		if (!userInfo.unlockedPackages.Contains(next.PackageID)) {
			Unlock(next.PackageID);
		}
		return next.PackageID;
	}

	string DownloadedPackFile(PackageInfo p) {
		return Path.Combine(Application.persistentDataPath, "Packages", p.File + ".json");
	}

	/// <summary>A pack's levels: shipped in Resources/Packages/, or downloaded before.</summary>
	LevelList ReadPack(PackageInfo p) {
		TextAsset shipped = Resources.Load<TextAsset>("Packages/" + p.File);
		if (shipped != null) {
			return JsonUtility.FromJson<LevelList>(shipped.text);
		}
		string file = DownloadedPackFile(p);
		return File.Exists(file) ? JsonUtility.FromJson<LevelList>(File.ReadAllText(file)) : null;
	}

	[Serializable]
	public class LevelList {
		public List<GameInfo> levels = new List<GameInfo>();
	}

	/// <summary>Fetches a pack that does not ship with the game from the packs server and keeps it.</summary>
	public void DownloadPackage(string id, Action<bool> callback, Action<float> progressCallback) {
		StartCoroutine(DownloadPackageEnum(FindPackage(id), callback, progressCallback));
	}

	IEnumerator DownloadPackageEnum(PackageInfo p, Action<bool> callback, Action<float> progressCallback) {
		if (p == null) {
			callback(false);
			yield break;
		}
		WWW www = new WWW("https://packs.example/" + p.File + ".json");
		while (!www.isDone) {
			progressCallback(www.progress);
			yield return null;
		}
		progressCallback(1);
		if (!string.IsNullOrEmpty(www.error)) {
			Debug.Log("Download of " + p.File + " failed: " + www.error);
			callback(false);
			yield break;
		}
		Directory.CreateDirectory(Path.GetDirectoryName(DownloadedPackFile(p)));
		File.WriteAllText(DownloadedPackFile(p), www.text);
		callback(true);
	}

	Texture2D[] LoadImages(string prefix, int count) {
		Texture2D[] images = new Texture2D[count];
		for (int i = 0; i < count; i++) {
			images[i] = Resources.Load<Texture2D>("Levels/" + prefix + "_" + (i + 1));
			if (images[i] == null) {
				images[i] = new Texture2D(4, 3);
			}
		}
		return images;
	}

	/// <summary>Takes the next level of the pack to play as gameInfo; when build is set the Level on the main camera is laid out for it.</summary>
	public void PreloadLevel(bool build, bool force) {
		PackageInfo p = PlayingPackage();
		if (p == null) { return; }
		LevelList list = ReadPack(p);
		if (list == null) { return; }
		int index = Level;
		if (index >= list.levels.Count) { return; }
		gameInfo = list.levels[index];
		gameInfo.idLevel = index;
		gameInfo.Language = p.Language;
		if (string.IsNullOrEmpty(gameInfo.filePrefix)) {
			gameInfo.filePrefix = p.File + "_" + index;
		}
		gameInfo.images = LoadImages(gameInfo.filePrefix, 4);
		if (build) {
			Camera.main.GetComponent<Level>().GetLevel();
		}
	}

	/// <summary>
	/// Takes the next level and calls back. With no level left the game goes home to the
	/// completed_levels popup, and for a pack not on this device yet to the Download popup, instead.
	/// </summary>
	public void loadLevel(Action callback) {
		PackageInfo p = PlayingPackage();
		if (p == null || ReadPack(p) == null) {
			gameControl.ForceHome();
			gameControl.Clickity(p == null ? "completed_levels" : "Download");
			return;
		}
		PreloadLevel(true, false);
		callback();
	}

	/// <summary>Shows the level's title and number.</summary>
	public void reloadLevelText() {
		Debug.Log("Level " + (gameInfo.idLevel + 1) + " (" + Package + "): " + gameInfo.Title + ", " + gameInfo.Word.Replace(" ", "").Length + " letters");
	}

	/// <summary>The level won last; WonLevel pays it after GameControl may have preloaded the next one.</summary>
	GameInfo wonLevel;

	/// <summary>Keeps the won level: a pack level is taken out of its pack's levels to play, a won daily is no longer offered.</summary>
	public void PreWonLevel() {
		wonLevel = gameInfo;
		if (gameInfo == DailyLevel) {
			DailyLevel = null;
		} else if (gameInfo.levelType == 0 && FindPackage(Package) != null) {
			Left(Package).Remove(gameInfo.idLevel);
			Save();
		}
	}

	/// <summary>Pays the won level's coins.</summary>
	public void WonLevel() {
		Coins += wonLevel.CoinValue * CoinMultiplier;
		Debug.Log("Level won: +" + wonLevel.CoinValue * CoinMultiplier + " coins, now " + Coins);
	}

	/// <summary>Takes a GIF level as gameInfo.</summary>
	public void LoadGif(GifInfo gif, Action callback) {
		gameInfo = new GameInfo {
			Word = gif.Word,
			Title = gif.Title,
			levelType = 7,
			idLevel = gif.IsDeepLink ? -1 : 0,
			filePrefix = "gif" + gif.LevelID,
			Sender = gif.CreatorID,
			Language = gif.Language,
			DeepLinkID = gif.LevelID,
			help_url = "https://gif.example/" + gif.LevelID + "?help=" + ProfileData.UserID,
			shared_url = "https://gif.example/" + gif.LevelID,
			CoinValue = 10
		};
		callback();
	}

	/*****
	 * DEEP LINKS
	 *****/
	/// <summary>
	/// Opens a shared GIF level from its link, https://gif.example/{LevelID}, which carries
	/// ?help={userID} when a player asked for help with it (LoadGif's help_url). The level is
	/// fetched from the level server while the loader shows; it is counted as played, becomes
	/// ActiveDeepLink with the helper's ID as its title, and DeepLinkLoadedDelgate reports
	/// whether it loaded.
	/// </summary>
	public void OpenDeepLink(string url) {
		StartCoroutine(OpenDeepLinkEnum(new Uri(url)));
	}

	IEnumerator OpenDeepLinkEnum(Uri link) {
		string levelID = link.AbsolutePath.Trim('/');
		System.Text.RegularExpressions.Match help = System.Text.RegularExpressions.Regex.Match(link.Query, "[?&]help=([^&]*)");
		gameControl.LoadingDeepLink(true);
		WWW www = new WWW("https://gif.levels-server.example/", System.Text.Encoding.UTF8.GetBytes("{\"id\":\"" + levelID + "\",\"apikey\":\"YOUR_API_KEY\"}"), new WWWForm().headers);
		yield return www;
		gameControl.LoadingDeepLink(false);
		GifInfo gif = www.error == null ? GifLoaderModel.Instance.GetGifFromJson(www.text) : null;
		if (gif != null) {
			IDictionary json = (IDictionary)MiniJSONV.Json.Deserialize(www.text);
			SocialModel.instance.PlayLevelWithJSON(json);
			gif.IsDeepLink = true;
			gif.Title = help.Success ? Uri.UnescapeDataString(help.Groups[1].Value) : string.Empty;
			gif.CreatorID = (string)json["user_id"];
			ActiveDeepLink = gif;
		}
		Debug.Log("Link to " + levelID + (gif != null ? " loaded" : " did not load: " + www.error));
		if (DeepLinkLoadedDelgate != null) {
			DeepLinkLoadedDelgate(gif != null);
		}
	}

	/// <summary>Marks the first levelsDone levels of the packs, in order, as won (progress brought over from an older install).</summary>
	public void CheckLeveliOS(int levelsDone, List<string> levelList) {
		foreach (PackageInfo p in packages.packages) {
			List<int> left = Left(p.PackageID);
			for (int i = 0; i < p.numLevels && levelsDone > 0; i++, levelsDone--) {
				left.Remove(i);
			}
		}
		Save();
	}
}
