/*
 * Keeps a scene-persistent singleton that talks to a social web service and stores the player's
 * inbox, created levels and played levels in PlayerPrefs. Network calls build a JSON body by
 * string concatenation and post it with WWW inside a coroutine. The calls that report an outcome
 * pass Booly.Fail on a transport error, Booly.False when the reply text is "fail", and Booly.True
 * otherwise. The three lists load lazily from '~'-joined JSON strings on first access and are
 * written back by their setters or save helpers; writing created levels also starts a coroutine
 * that uploads them. Coroutines run on this component, so it must be active in a scene when the
 * public methods are called.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using MiniJSONV;

public class SocialModel : MonoBehaviour
{
	/// <summary>
	/// Raised by LoadProfileImage after the texture has been stored in ProfileData.
	/// </summary>
	public ProfileImageLoadAction ProfileImageLoadDelegate;

	/// <summary>
	/// Raised by GetLevels after server levels have been merged into LevelsCreated and saved, and
	/// before its callback runs.
	/// </summary>
	public NewLevelsDelegateAction NewLevelsDelegate;

	public delegate void ProfileImageLoadAction();

	public delegate void NewLevelsDelegateAction();

	/// <summary>
	/// Awake subscribes UsernameChange; ValidUsernameEnum raises this with the registration outcome
	/// before invoking its per-call callback.
	/// </summary>
	public UsernameDelegate UsernameDel;

	public delegate void UsernameDelegate(Booly Booly);

	/// <summary>
	/// Filled by the instance getter on first successful scene search.
	/// </summary>
	private static SocialModel _instance = null;

	public NewInboxItemAction NewInboxItemDelegate;

	public delegate void NewInboxItemAction();

	/// <summary>
	/// Null until InboxData first loads it from PlayerPrefs, so other code should go through the
	/// property rather than this field.
	/// </summary>
	private List<InboxItemData> inboxData;

	/// <summary>
	/// Null until LevelsCreated first loads it; SaveLevelsCreated reads this field directly,
	/// relying on the property having loaded it just before.
	/// </summary>
	private List<SocialLevelData> levelsCreated;

	/// <summary>
	/// Null until LevelsPlayed first loads it; PlayLevel and PlayLevelWithJSON pass it back to the
	/// setter to persist changes.
	/// </summary>
	private List<SocialLevelData> levelsPlayed;

	// Use this for initialization
	void Awake()
	{
		UsernameDel += UsernameChange;
	}

	/// <summary>
	/// Returns the first SocialModel found in the loaded scenes and marks its GameObject to survive
	/// scene loads. If none exists it returns null and searches again on the next access.
	/// </summary>
	public static SocialModel instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = GameObject.FindObjectOfType<SocialModel>();

				if (_instance != null)
				{
					DontDestroyOnLoad(_instance.gameObject);
				}
			}

			return _instance;
		}
	}

	public void LoadProfileImage(Texture2D img)
	{
		Debug.Log("LoadProfileImage");

		ProfileData.ProfileImage = img;

		if (ProfileImageLoadDelegate != null)
		{
			ProfileImageLoadDelegate();
		}
	}

	public void UploadToken(string token)
	{
		// Uploads when no token is stored yet, or when the new token differs from "xx"; a "xx"
		// token is sent only while ProfileData.Token is still empty.
		if (ProfileData.Token == string.Empty || token != "xx")
		{
			StartCoroutine(UploadTokenEnum(token));
		}
	}

	IEnumerator UploadTokenEnum(string token)
	{
		WWWForm wwwform = new WWWForm();
		// Headers come from an empty WWWForm and go with the raw body; this is the only request
		// here that passes explicit headers.
		Dictionary<string, string> header = wwwform.headers;
		string body = "{";
		body += "\"apikey\":\"YOUR_API_KEY\",";

		// An empty token is left out of the body, so the request still sends language, socialPush
		// and userID.
		if (token != string.Empty)
		{
			body += "\"token\":\"" + token + "\",";
		}

		body += "\"language\":\"" + GameModel.instance.Language + "\",";
		// The social notifications toggle is sent as the string "1" or "0".
		body += "\"socialPush\":\"" + (GameModel.instance.GetToggle(Toggles.SocialNotificationsToggle) ? 1 : 0) + "\",";
		body += "\"userID\":\"" + ProfileData.UserID + "\"";
		body += "}";

		WWW www = new WWW("https://player.example/social/register", System.Text.Encoding.ASCII.GetBytes(body), header);

		yield return www;

		Debug.Log(www.text);
		Debug.Log(www.error);

		// The token is stored only for a non-empty token, no transport error and a reply other
		// than "fail", so a failed upload leaves the stored token unchanged.
		if (token != string.Empty && www.error == null && www.text != "fail")
		{
			ProfileData.Token = token;
		}
	}

	void CheckForPreviousFacebook(string facebookID, Action<Booly, string, string> callback)
	{
		StartCoroutine(CheckForPreviousFacebookEnum(facebookID, callback));
	}

	/// <summary>
	/// On success, returns the server's userID and userName when the reply contains them, otherwise
	/// the current profile values. For example, a reply holding only userID yields that ID with the
	/// existing ProfileData.UserName. Fail and False pass nulls for both strings.
	/// </summary>
	IEnumerator CheckForPreviousFacebookEnum(string facebookID, Action<Booly, string, string> callback)
	{
		string key = "YOUR_API_KEY";

		string body = "{\"apikey\":\"" + key + "\",";
		body += "\"userID\":\"" + ProfileData.UserID + "\",";
		body += "\"facebookID\":\"" + facebookID + "\"";
		body += "}";

		WWW www = new WWW("https://player.example/social/facebookCheck", System.Text.Encoding.ASCII.GetBytes(body));

		yield return www;

		Debug.Log("Check for old login");
		Debug.Log(www.text);

		if (www.error != null)
		{
			//error
			if (callback != null) callback(Booly.Fail, null, null);
		}
		else if (www.text == "fail")
		{
			if (callback != null) callback(Booly.False, null, null);
		}
		else
		{
			//get new ID if there is one
			IDictionary dict = Json.Deserialize(www.text) as IDictionary;

			string newID = ProfileData.UserID;
			string newUserName = ProfileData.UserName;

			if (dict.Contains("userID"))
			{
				newID = (string)dict["userID"];
			}

			if (dict.Contains("userName"))
			{
				newUserName = (string)dict["userName"];
			}

			if (callback != null) callback(Booly.True, newID, newUserName);
		}
	}

	public void FacebookLogin(string facebookID, Action<Booly> callback)
	{
	}

	/// <summary>
	/// A null newID reports True and changes nothing. Otherwise it rewrites CreatorID (and Author,
	/// when newUserName is non-null) on every created level in memory, switches ProfileData.UserID,
	/// and fetches that ID's server levels through GetLevels. Those in-memory edits reach
	/// PlayerPrefs only through the save GetLevels performs when its request succeeds.
	/// </summary>
	public void ResaveLevelsWithNewPlayerID(string newID, string newUserName, Action<Booly> callback)
	{
		if (newID == null)
		{
			if (callback != null) callback(Booly.True);
			return;
		}

		for (int i = 0; i < LevelsCreated.Count; i++)
		{
			if (newID != null) LevelsCreated[i].CreatorID = newID;
			if (newUserName != null) LevelsCreated[i].Author = newUserName;
		}

        Debug.Log("RESEND");

		ProfileData.UserID = newID;
		StartCoroutine(GetLevels(newID, callback));
	}

	/// <summary>
	/// Uploads the string stored in PlayerPrefs rather than the in-memory list, so callers write
	/// PlayerPrefs first. When nothing is stored, no request is sent. The data is URL-escaped so it
	/// can sit inside a JSON string value, and GetLevels unescapes the matching reply. The reply is
	/// only logged.
	/// </summary>
	public IEnumerator SaveLevels()
	{
		string levelsCreated = PlayerPrefs.GetString("ProfileDataLevelsCreated", string.Empty);

		if (levelsCreated == string.Empty)
		{
			yield break;	
		}

		string key = "YOUR_API_KEY";

		string body = "{\"apikey\":\"" + key + "\",";
		body += "\"userID\":\"" + ProfileData.UserID + "\",";
		body += "\"data\":\"" + WWW.EscapeURL(levelsCreated) + "\",";
		body += "\"action\":\"put\"";
		body += "}";

		WWW www = new WWW("https://player.example/social/allLevels", System.Text.Encoding.ASCII.GetBytes(body));

		yield return www;

		Debug.Log("VALIDATE");
		Debug.Log(www.text);
	}

	/// <summary>
	/// On success the Facebook ID is recorded in ProfileData; on Fail or False the profile is left
	/// unchanged.
	/// </summary>
	IEnumerator FacebookLoginSave(string facebookID, Action<Booly> callback)
	{
		string key = "YOUR_API_KEY";
		string body = "{\"apikey\":\"" + key + "\",";
		body += "\"userID\":\"" + ProfileData.UserID + "\",";
		body += "\"facebookID\":\"" + facebookID + "\"";
		body += "}";

		WWW www = new WWW("https://player.example/social/idFacebookRegister", System.Text.Encoding.ASCII.GetBytes(body));

		yield return www;

		Debug.Log("VALIDATE");
		Debug.Log(www.text);

		if (www.error != null)
		{
			if (callback != null) callback(Booly.Fail);
		}
		else if (www.text == "fail")
		{
			if (callback != null) callback(Booly.False);
		}
		else
		{
			ProfileData.FacebookID = facebookID;

			if (callback != null) callback(Booly.True);
		}
	}

	public void UsernameChange(Booly booly)
	{
	}

	/// <summary>
	/// The callback is optional; UsernameDel listeners are notified either way.
	/// </summary>
	public void ValidUsername(string username, Action<Booly> callback = null)
	{
		StartCoroutine(ValidUsernameEnum(username, callback));
	}

	IEnumerator ValidUsernameEnum(string username, Action<Booly> callback)
	{
		string key = "YOUR_API_KEY";

		string body = "{\"apikey\":\"" + key + "\",";
		body += "\"userID\":\"" + ProfileData.UserID + "\",";
        body += "\"userName\":" + Json.Serialize(username);
        body += "}";

        WWW www = new WWW("https://player.example/social/usernameRegister", System.Text.Encoding.ASCII.GetBytes(body));

		yield return www;

		Debug.Log("VALIDATE");
		Debug.Log(www.text);

		if (www.error != null)
		{
			if (UsernameDel != null) UsernameDel(Booly.Fail);
			if (callback != null) callback(Booly.Fail);
		}
		else if (www.text == "fail")
		{
			if (UsernameDel != null) UsernameDel(Booly.False);
			if (callback != null) callback(Booly.False);
		}
		else
		{
			// The stored user name is taken from the reply body, not from the submitted username
			// argument.
			ProfileData.UserName = www.text;

			if (UsernameDel != null) UsernameDel(Booly.True);
			if (callback != null) callback(Booly.True);
		}
	}

	public void CloudSave()
	{
	}

	public void CloudLoad()
	{
	}

	public void ConsolidateOldUser()
	{
	}

	/// <summary>
	/// The getter parses PlayerPrefs entries on first access, and an empty stored string gives an
	/// empty list. The setter replaces the list and persists it at once.
	/// </summary>
	public List<InboxItemData> InboxData
	{
		get
		{
			if (inboxData == null)
			{
				string temp = PlayerPrefs.GetString("ProfileDataInboxData", string.Empty);
				inboxData = new List<InboxItemData>();

				if (temp != string.Empty)
				{
					// Entries are separated by '~', matching how SaveInboxData joins them.
					string[] ss = temp.Split('~');

					for (int i = 0; i < ss.Length; i++)
					{
						InboxItemData inboxItemData = JsonUtility.FromJson<InboxItemData>(ss[i]);

						inboxData.Add(inboxItemData);
					}
				}
			}

			return inboxData;
		}

		set
		{
			inboxData = value;
			SaveInboxData();
		}
	}

	/// <summary>
	/// Joins each item's JsonUtility JSON with '~': two items give "{...}~{...}", and an empty list
	/// stores an empty string that reads back as an empty list. It reads the field directly, so the
	/// list must already be loaded.
	/// </summary>
	void SaveInboxData()
	{
		string temp = string.Empty;

		for (int i = 0; i < inboxData.Count; i++)
		{
			if (i != 0) temp += "~";
			string inboxItemData = JsonUtility.ToJson(inboxData[i]);
			temp += inboxItemData;
		}

		PlayerPrefs.SetString("ProfileDataInboxData", temp);
	}

	/// <summary>
	/// Builds an inbox item from a push payload. Without a "body" key the item is still added, but
	/// with no text, type or level. A title is put on its own line before the body. Varieties other
	/// than askForHelp, won and like leave ItemType at its default.
	/// </summary>
	public void NewMessage(IDictionary<string, string> options)
	{
		foreach(KeyValuePair<string, string> kvp in options)
		{
			Debug.Log("NewMessage " + kvp.Key + " " + kvp.Value);
		}


		InboxItemData inboxItemData = new InboxItemData();
		List<string> cellText = new List<string>();

		if (options.ContainsKey("body"))
		{
			string body = options["body"];

			if (options.ContainsKey("title"))
			{
				body = options["title"] + "\n" + body;
			}

			cellText.Add(body);

			if (options.ContainsKey("variety"))
			{
				string variety = options["variety"];

				if (variety == "askForHelp")
				{
					inboxItemData.ItemType = InboxType.Help;
				}
				else if (variety == "won")
				{
					inboxItemData.ItemType = InboxType.Won;
				}
				else if (variety == "like")
				{
					inboxItemData.ItemType = InboxType.Like;
				}
			}

			if (options.ContainsKey("levelID"))
			{
				inboxItemData.LevelID = options["levelID"];
				// The share link is built by appending the level ID to a fixed base address.
				inboxItemData.ShareLink = "https://gif.example/" + options["levelID"];
			}

			inboxItemData.CellText = cellText;
		}

		// Going through InboxData loads stored messages first, so the new one is appended after
		// them rather than replacing them.
		InboxData.Add(inboxItemData);

		// Listeners are notified before the list is written to PlayerPrefs.
		if (NewInboxItemDelegate != null)
		{
			NewInboxItemDelegate();
		}

		SaveInboxData();
	}

	/// <summary>
	/// Returns early when any created level compares equal to levelID through
	/// SocialLevelData.Equals. Otherwise it adds the new level, persists the list and uploads it.
	/// </summary>
	public void NewFactoryLevel(string levelID, string word)
	{
		for (int i = 0; i < LevelsCreated.Count; i++)
		{
			if (LevelsCreated[i].Equals(levelID))
			{
				return;
			}
		}

		SocialLevelData socialLevelData = ScriptableObject.CreateInstance<SocialLevelData>();

		socialLevelData.init();
		socialLevelData.LevelID = levelID;
		socialLevelData.Word = word;

		LevelsCreated.Add(socialLevelData);

		SaveLevelsCreated();
	}

	/// <summary>
	/// Fire-and-forget: the reply is not read, and dislike is sent as "1" or "0".
	/// </summary>
	public void LikeLevelClassic(string levelID, string language, bool dislike = false)
	{
		StartCoroutine(LikeLevelClassicEnum(levelID, language, dislike));
	}

	IEnumerator LikeLevelClassicEnum(string levelID, string language, bool dislike = false)
	{
		string key = "YOUR_API_KEY";

		string body = "{\"apikey\":\"" + key + "\",";
		body += "\"level\":\"" + levelID + "\",";
		body += "\"dislike\":\"" + (dislike ? "1" : "0") + "\",";
		body += "\"language\":\"" + language + "\"";
		body += "}";

		WWW www = new WWW("https://player.example/social/classicLike", System.Text.Encoding.ASCII.GetBytes(body));

		yield return www;
	}

	/// <summary>
	/// Acts only on a level already in the played list and increments LikeCount for a dislike too.
	/// The count change is not written to PlayerPrefs here; it is saved the next time the
	/// LevelsPlayed setter runs.
	/// </summary>
	public void LikeLevel(string levelID, bool dislike = false)
	{
		for (int i = 0; i < LevelsPlayed.Count; i++)
		{
			if (LevelsPlayed[i].Equals(levelID))
			{
				LevelsPlayed[i].LikeCount++;

				//POST
				StartCoroutine(LikeLevelEnum(levelID, dislike));

				break;
			}
		}
	}

	IEnumerator LikeLevelEnum(string levelID, bool dislike = false)
	{
		string key = "YOUR_API_KEY";

		string body = "{\"apikey\":\"" + key + "\",";
		// The dislike key is included only when dislike is true.
		if (dislike) body += "\"dislike\":\"1\",";
		body += "\"level\":\"" + levelID + "\"";
		body += "}";

		WWW www = new WWW("https://player.example/social/like", System.Text.Encoding.ASCII.GetBytes(body));

		yield return www;

		Debug.Log("LIKE");
		Debug.Log(www.text);

		if (www.error != null)
		{
			Debug.Log("the successs went -------->" + www.error);
		}
	}

	public void PlayLevel(string levelID)
	{
		for (int i = 0; i < LevelsPlayed.Count; i++)
		{
			if (LevelsPlayed[i].Equals(levelID))
			{
				LevelsPlayed[i].PlayCount++;
				// Assigning the backing list to the property runs the setter, which rewrites
				// PlayerPrefs with the new count.
				LevelsPlayed = levelsPlayed;

				break;
			}
		}
	}

	/// <summary>
	/// Builds a level from server JSON and finds it with IndexOf, which relies on
	/// SocialLevelData.Equals. A new level is added with the counts init gives it; a known one gets
	/// its PlayCount incremented. The setter then persists the list.
	/// </summary>
	public void PlayLevelWithJSON(IDictionary json)
	{
		SocialLevelData socialLevelData = ScriptableObject.CreateInstance<SocialLevelData>();

		socialLevelData.init(json, false);

		int index = LevelsPlayed.IndexOf(socialLevelData);

		if (index == -1)
		{
			LevelsPlayed.Add(socialLevelData);
		}
		else
		{
			LevelsPlayed[index].PlayCount++;
		}

		//update data
		LevelsPlayed = levelsPlayed;
	}

	public List<SocialLevelData> LevelsCreated
	{
		get
		{
			if (levelsCreated == null)
			{
				string temp = PlayerPrefs.GetString("ProfileDataLevelsCreated", string.Empty);
				levelsCreated = new List<SocialLevelData>();

				if (temp != string.Empty)
				{
					string[] ss = temp.Split('~');

					for (int i = 0; i < ss.Length; i++)
					{
						Debug.Log(ss[i]);
						// Created levels are parsed with MiniJSON and passed to init with true,
						// unlike played levels, which go straight through JsonUtility.
						IDictionary d = Json.Deserialize(ss[i]) as IDictionary;
						Debug.Log(d.ToString());
						SocialLevelData socialLevelData = ScriptableObject.CreateInstance<SocialLevelData>();
						socialLevelData.init(d, true);
						levelsCreated.Add(socialLevelData);
					}
				}
			}

			return levelsCreated;
		}

		set
		{
			// Replaces the list, serializes it with MiniJSON into the '~'-joined form, stores it
			// and starts the upload.
			levelsCreated = value;

			string temp = string.Empty;

			for (int i = 0; i < levelsCreated.Count; i++)
			{
				if (i != 0) temp += "~";
				string socialLevelData = Json.Serialize(levelsCreated[i]);
				temp += socialLevelData;
			}

			Debug.Log("LevelsCreated " + temp);

			PlayerPrefs.SetString("ProfileDataLevelsCreated", temp);

			StartCoroutine(SaveLevels());
		}
	}

	/// <summary>
	/// Writes the created levels with JsonUtility as '~'-joined JSON, then uploads them through
	/// SaveLevels.
	/// </summary>
	void SaveLevelsCreated()
	{
		string temp = string.Empty;

		if (LevelsCreated == null)
		{
			Debug.Log("She be null");
		}
		else
		{
			Debug.Log(LevelsCreated.Count);
		}

		Debug.Log(LevelsCreated[0].Word);

		for (int i = 0; i < levelsCreated.Count; i++)
		{
			if (i != 0) temp += "~";
			string socialLevelData = JsonUtility.ToJson(levelsCreated[i]);
			temp += socialLevelData;
		}

		Debug.Log("LevelsCreated ");

		PlayerPrefs.SetString("ProfileDataLevelsCreated", temp);

		StartCoroutine(SaveLevels());
	}

	/// <summary>
	/// A played entry that fails to parse is logged and dropped, so the remaining entries still
	/// load; the next setter write removes it from storage.
	/// </summary>
	List<SocialLevelData> LevelsPlayed
	{
		get
		{
			if (levelsPlayed == null)
			{
				string temp = PlayerPrefs.GetString("ProfileDataLevelsPlayed", string.Empty);
				levelsPlayed = new List<SocialLevelData>();

				if (temp != string.Empty)
				{
					string[] ss = temp.Split('~');

					for (int i = 0; i < ss.Length; i++)
					{
						try
						{
							SocialLevelData socialLevelData = ScriptableObject.CreateInstance<SocialLevelData>();
							JsonUtility.FromJsonOverwrite(ss[i], socialLevelData);

							levelsPlayed.Add(socialLevelData);
						}
						catch
						{
							Debug.Log(ss[i]);
						}
					}
				}
			}

			return levelsPlayed;
		}

		set
		{
			levelsPlayed = value;

			string temp = string.Empty;

			for (int i = 0; i < levelsPlayed.Count; i++)
			{
				if (i != 0) temp += "~";
				string socialLevelData = JsonUtility.ToJson(levelsPlayed[i]);
				temp += socialLevelData;
			}

			PlayerPrefs.SetString("ProfileDataLevelsPlayed", temp);
		}
	}

	/// <summary>
	/// A non-GiF level sends its notification without local tracking. A GiF level notifies only
	/// when it is found in the played list, where WinCount is incremented but not persisted here.
	/// </summary>
	public void WinLevel(string playerID, string levelID, string helpID, bool isAGiFLevel = true)
	{
		if (!isAGiFLevel)
		{
			StartCoroutine(WinLevelEnum(levelID, helpID, isAGiFLevel));

			return;
		}

		for (int i = 0; i < LevelsPlayed.Count; i++)
		{
			if (LevelsPlayed[i].Equals(levelID))
			{
				LevelsPlayed[i].WinCount++;

				StartCoroutine(WinLevelEnum(levelID, helpID, isAGiFLevel));

				break;
			}
		}
	}

	/// <summary>
	/// With a helpID, it notifies that helper with the word and level type; with an empty helpID,
	/// it notifies the level's sender. The name is included only when set. The two conditions are
	/// complementary, so exactly one request is sent.
	/// </summary>
	IEnumerator WinLevelEnum(string levelID, string helpID, bool isAGiFLevel)
	{
		string key = "YOUR_API_KEY";

		string body = "";

		if (helpID != string.Empty)
		{
			body = "{\"apikey\":\"" + key + "\",";
			body += "\"userID\":\"" + helpID + "\",";
			body += "\"word\":\"" + GameModel.instance.gameInfo.Word + "\",";
			body += "\"levelType\":\"" + (isAGiFLevel ? "gif" : "classic") + "\",";
			if (ProfileData.UserName != string.Empty) body += "\"name\":\"" + ProfileData.UserName + "\",";
			body += "\"levelID\":\"" + levelID + "\"";
			body += "}";

			WWW www = new WWW("https://player.example/social/helppush", System.Text.Encoding.ASCII.GetBytes(body));

			yield return www;

			Debug.Log("PUSH");
			Debug.Log(www.text);

			if (www.error != null)
			{
				Debug.Log("the successs went -------->" + www.error);
			}
		}

		if (helpID == string.Empty)
		{
			body = "{\"apikey\":\"" + key + "\",";
			body += "\"userID\":\"" + GameModel.instance.gameInfo.Sender + "\",";
			if (ProfileData.UserName != string.Empty) body += "\"name\":\"" + ProfileData.UserName + "\",";
			body += "\"levelID\":\"" + levelID + "\"";
			body += "}";

			WWW www = new WWW("https://player.example/social/push", System.Text.Encoding.ASCII.GetBytes(body));

			yield return www;

			Debug.Log("PUSH");
			Debug.Log(www.text);

			if (www.error != null)
			{
				Debug.Log("the successs went -------->" + www.error);
			}
		}
	}

	#region WIP
	/// <summary>
	/// Fetches the server's stored levels for userID, unescapes them and splits them on '~'. Each
	/// is parsed and they are prepended ahead of the local ones, so local [A] with server [B, C]
	/// becomes [B, C, A]. The merged list is then saved and uploaded again.
	/// </summary>
	public IEnumerator GetLevels(string userID, Action<Booly> callback)
	{
		string key = "YOUR_API_KEY";

		string body = "{\"apikey\":\"" + key + "\",";
		body += "\"userID\":\"" + userID + "\",";
		body += "\"action\":\"get\"";
		body += "}";

		WWW www = new WWW("https://player.example/social/allLevels", System.Text.Encoding.ASCII.GetBytes(body));

		yield return www;

		Debug.Log("VALIDATE");
		Debug.Log(www.text);

		if (www.error != null)
		{
			if (callback != null) callback(Booly.Fail);
		}
		else if (www.text == "fail")
		{
			if (callback != null) callback(Booly.False);
		}
		else
		{
			string[] strings = WWW.UnEscapeURL(www.text).Split('~');
			List<SocialLevelData> list = new List<SocialLevelData>();

			for (int i = 0; i < strings.Length; i++)
			{
				IDictionary dict = Json.Deserialize(strings[i]) as IDictionary;

				SocialLevelData socialLevelData = ScriptableObject.CreateInstance<SocialLevelData>();
				socialLevelData.init(dict, true);

				list.Add(socialLevelData);
			}

			LevelsCreated.InsertRange(0, list);

			SaveLevelsCreated();

			if (NewLevelsDelegate != null) NewLevelsDelegate();

			if (callback != null) callback(Booly.True);
		}
	}
	#endregion
}
