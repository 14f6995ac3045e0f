/*
 * Keeps two levels ready, a current one and a next one, each made of level JSON and four
 * downloaded clip files. Preload creates both slots, and GetCurrentLevel either announces a
 * complete level or calls FetchLevel. FetchLevel requests level JSON, which is built in on the
 * first request per language, then rewrites the four URLs and downloads each clip.
 * FetchGifCallback writes each clip under persistentDataPath and, at the fourth, raises
 * LevelLoadedDelegate, whose SaveLevel handler saves the level and, for the current slot, raises
 * PlayableLoadedDelegate. Failed requests are retried by delayed coroutines, and a language change
 * resets and reruns Preload.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using System.Collections.Generic;
using MiniJSONV;
using System.Text;

public class GifLoaderModel : MonoBehaviour {

	private static GifLoaderModel _instance = null;
	/// <summary>
	/// Looks up a scene instance on first access and keeps it across scene loads; it returns null
	/// while none exists.
	/// </summary>
	public static GifLoaderModel Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<GifLoaderModel> ();
				if (_instance != null) {
					DontDestroyOnLoad (_instance.gameObject);
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// Slot for the level in play; FetchCallback fills it whenever its LevelID is null.
	/// </summary>
	public LoadedGifLevel CurrentLevelLoaded;
	/// <summary>
	/// Slot for the level fetched ahead; FetchCallback fills it only while the current slot already
	/// has a LevelID.
	/// </summary>
	public LoadedGifLevel NextLevelLoaded;
	public void RequestRefetch() {
		GetCurrentLevel ();
	}

	/// <summary>
	/// Makes Preload run once; cleared on language change and by FetchGifCallback's overflow path.
	/// </summary>
	private bool PreloadedOnce = false;


	public void Preload() {

		Debug.Log (Application.persistentDataPath);
		if (PreloadedOnce)
			return;


		PreloadedOnce = true;
		LevelLoadedDelegate += SaveLevel;

		CurrentLevelLoaded = ScriptableObject.CreateInstance<LoadedGifLevel>();
		CurrentLevelLoaded.Init (true);
		NextLevelLoaded = ScriptableObject.CreateInstance<LoadedGifLevel>();
		NextLevelLoaded.Init (false);
	
		// If either slot still has no LevelID after Init, GetCurrentLevel starts fetching.
		if (CurrentLevelLoaded.LevelID == null 
			|| NextLevelLoaded.LevelID == null) {
			GetCurrentLevel ();
		}
	}

	public delegate void LevelLoaded(LoadedGifLevel gif);

	/// <summary>
	/// Raised by FetchGifCallback and GetCurrentLevel once a level holds four clip files.
	/// </summary>
	public LevelLoaded LevelLoadedDelegate;
	/// <summary>
	/// Raised by SaveLevel only after the current level saves successfully.
	/// </summary>
	public LevelLoaded PlayableLoadedDelegate;

	public void Awake() {

		GameModel.instance.LanguageChangeDelegate += delegate(string str) {
			// Preload subscribes SaveLevel again, so removing it first keeps SaveLevel from
			// running twice per event.
			LevelLoadedDelegate -= SaveLevel;
			PreloadedOnce = false;
			Preload();
		};
	}

	/// <summary>
	/// Waits five seconds, then advances to the next level.
	/// </summary>
	IEnumerator NextLevelTest() {
		yield return new WaitForSeconds (5);
		GetNextLevel ();
	}

	void SaveLevel (LoadedGifLevel level)
	{
		// The current level must save before play can start; if it fails, the level is cleared and
		// a new one fetched. The result of saving a next level is ignored.
		if (level.IsCurrent) {
			if (level.Save (true)) {

				if (PlayableLoadedDelegate != null)
				PlayableLoadedDelegate (level);
			} else {
				level.Clear ();
				FetchLevel ();
			}
		} else {
			level.Save (false);
		}
	}



	public void FetchLevel() {
		StartCoroutine (GetRandomGifLevelEnum (
			GameModel.instance.Language,
			FetchCallback
		));



	}

	public void FetchCallback(GifInfo gifInfo, string gifJson) {
		// A null from the JSON parse or from a failed request schedules another request after five
		// seconds.
		if (gifInfo == null || gifJson == null) {
			StartCoroutine (DelayAndRefetch (GameModel.instance.Language, FetchCallback));
			return;
		}

		LoadedGifLevel levelToFetch;
		// The current slot is filled while it has no LevelID; otherwise the result overwrites the
		// next slot.
		if (CurrentLevelLoaded.LevelID == null) {
			levelToFetch = CurrentLevelLoaded;
			levelToFetch.IsCurrent = true;
		} else {
			levelToFetch = NextLevelLoaded;
			levelToFetch.IsCurrent = false;
		}

		levelToFetch.LevelID = gifInfo.LevelID;
		levelToFetch.GifLevel = gifInfo;
		levelToFetch.GifJson = gifJson;


		// Each URL is rewritten before download, e.g. ".../100.gif" becomes ".../200.mp4", and
		// stored back, so retries use the rewritten URL.
		for (int i = 0; i < levelToFetch.GifLevel.GifURLS.Count; i++) {
			StringBuilder b = new StringBuilder (levelToFetch.GifLevel.GifURLS [i]);
			b.Replace ("100.", "200.");
			b.Replace (".gif", ".mp4");
			levelToFetch.GifLevel.GifURLS [i] = b.ToString ();
			StartCoroutine (DownloadGif (levelToFetch, levelToFetch.GifLevel.GifURLS [i], FetchGifCallback));
		}
	}

	public void FetchGifCallback(LoadedGifLevel level, string url, byte[] bytes) {
		// A failed download retries the same URL after one second.
		if (bytes == null) {
			StartCoroutine(DelayAndRefetchGif(level, url, FetchGifCallback));
			return;
		}

		string name = level.LevelID;
		// Files are numbered by how many are already recorded, e.g. LevelID "abc" with two files
		// gives "abc2.mp4", so downloads finishing in any order get distinct names.
		string fileName = name + level.FileNames.Count + ".mp4";

		// More than four recorded files stops every running coroutine on this component, clears
		// both slots and restarts Preload.
		if (level.FileNames.Count > 4) {
			StopAllCoroutines ();
			CurrentLevelLoaded.Clear ();
			NextLevelLoaded.Clear ();
			PreloadedOnce = false;
			Preload ();
			return;
		}

		// On a write failure the level is marked RemoteFetch and no file name is recorded for this
		// clip.
		try {
			File.WriteAllBytes(Path.Combine(Application.persistentDataPath, fileName), bytes);
		} catch {
			level.RemoteFetch = true;
			return;
		}


		level.FileNames.Add (fileName);
		// Only the fourth file raises the event, so it fires once per level.
		if (level.FileNames.Count == 4) {
			// SaveLevel is among the delegate's handlers.
			LevelLoadedDelegate (level);
		}
	}

	/// <summary>
	/// One-second pause before retrying a single clip download.
	/// </summary>
	IEnumerator DelayAndRefetchGif(LoadedGifLevel level, string url, Action<LoadedGifLevel, string, byte[]> callback) {
		yield return new WaitForSeconds (1);
		StartCoroutine (DownloadGif(level, url, callback));
	}

	/// <summary>
	/// Five-second pause before requesting new level JSON.
	/// </summary>
	IEnumerator DelayAndRefetch(string Language, Action<GifInfo, string> callback) {
		yield return new WaitForSeconds (5);
		StartCoroutine (GetRandomGifLevelEnum (Language, callback));
	}

	/// <summary>
	/// Announces a complete current level or fetches into an empty current slot, then promotes a
	/// complete next level only while the current slot has no LevelID. With both slots empty, two
	/// fetches start and FetchCallback assigns them in arrival order.
	/// </summary>
	public void GetCurrentLevel() {
		if (CurrentLevelLoaded.LevelID != null) {
			if (CurrentLevelLoaded.FileNames.Count == 4) {
				LevelLoadedDelegate (CurrentLevelLoaded);
			}
		} else {
			FetchLevel ();
		}

		if (NextLevelLoaded.LevelID != null) {
			if (CurrentLevelLoaded.LevelID != null) {
				//do nothing
			} else {
				if (NextLevelLoaded.FileNames.Count == 4) {
					CurrentLevelLoaded = NextLevelLoaded;
					// The promoted slot is replaced by a fresh, empty instance.
					NextLevelLoaded = ScriptableObject.CreateInstance<LoadedGifLevel>();
					NextLevelLoaded.IsCurrent = false;
					LevelLoadedDelegate (CurrentLevelLoaded);
				}
			}
		} else {
			FetchLevel ();
		}
	}

	public void GetNextLevel() {
		// Without a next level, the current slot is cleared and replaced by an empty instance, and
		// nothing is fetched here.
		if (NextLevelLoaded.LevelID == null) {
			CurrentLevelLoaded.Clear ();
			CurrentLevelLoaded = ScriptableObject.CreateInstance<LoadedGifLevel>();
			return;
		}

		// The new current level is initialized from the next one and passed through SaveLevel,
		// then an empty next slot is refilled by FetchLevel.
		CurrentLevelLoaded = ScriptableObject.CreateInstance<LoadedGifLevel>();
		CurrentLevelLoaded.Init (false, NextLevelLoaded);
		SaveLevel (CurrentLevelLoaded);


		NextLevelLoaded = ScriptableObject.CreateInstance<LoadedGifLevel>();
		NextLevelLoaded.Init (false);
		FetchLevel ();
	}

	



	/// <summary>
	/// The callback runs once, after the request finishes.
	/// </summary>
	IEnumerator DownloadGif(LoadedGifLevel level, string url, Action<LoadedGifLevel, string, byte[]> callback) {
		WWW www = new WWW(url);
		yield return www;
		
		// A failed download hands on no bytes, so the clip is fetched again.
		callback (level, url, www.error == null ? www.bytes : null);
		
	}

	/// <summary>
	/// Builds a GifInfo from level JSON, taking img_1 to img_4 in that order. A creator name of
	/// "xx" or empty becomes the localized "anonymous". Any exception, such as text that is not a
	/// JSON object or a value that is not a string, returns null, which FetchCallback treats as a
	/// failed request.
	/// </summary>
	public GifInfo GetGifFromJson(string txt) {
		try {
			IDictionary dict = Json.Deserialize (txt) as IDictionary;
			List<string> gifList = new List<string>();
			string word = (string) dict ["word"];
			string language = (string)dict["Language"];
			gifList.Add ((string) dict ["img_1"]);
			gifList.Add ((string) dict ["img_2"]);
			gifList.Add ((string) dict ["img_3"]);
			gifList.Add ((string) dict ["img_4"]);
			string username = (string)dict["creator_name"];
			if (username == "xx" || username == String.Empty) {
				username = "anonymous".Localize();
			}
			GifInfo gif = new GifInfo(word, gifList, language, String.Empty, (string)dict["Level_ID"], username, String.Empty, false);
			return gif;
		} catch {
			Debug.Log ("CATCH");
			return null;
		}
	}


	/// <summary>
	/// The getter has a side effect: the first read for a language sets the PlayerPrefs key and
	/// returns false, and every later read returns true.
	/// </summary>
	bool HasPlayedTutorial {
		get {
			if (PlayerPrefs.HasKey ("GifLoaderModelHasPlayedTutorial" + GameModel.instance.Language)) {
				return true;
			} else {
				PlayerPrefs.SetInt ("GifLoaderModelHasPlayedTutorial" + GameModel.instance.Language, 1);
				return false;
			}
		}
	}

	IEnumerator GetRandomGifLevelEnum(string Language, Action<GifInfo, string> callback) {

		// On that first request the level comes from built-in JSON chosen by language code, with a
		// default for unlisted codes, and no server request is made.
		if (HasPlayedTutorial == false) {

			// Waiting one frame makes the callback run after StartCoroutine returns, as a network
			// reply would.
			yield return null;


			string savedLevel = string.Empty;

			// This switch and the request body read GameModel.instance.Language, not the Language
			// parameter.
			switch (GameModel.instance.Language) {
			case "es":
				savedLevel = "{\"os\":\"IOS\",\"Level_ID\":\"lFBxIYOP\",\"Language\":\"es\",\"url\":\"gifs.example/lFBxIYOP\",\"country\":\"US\",\"word\":\"pastel\",\"Plays\":4,\"approved\":0,\"user_id\":\"USER000001\",\"platform\":\"Mobile\",\"img_4\":\"https://media3.giphy.com/media/tL0dThkTlU3jG/100.gif\",\"creator_name\":\"player1\",\"img_3\":\"https://media3.giphy.com/media/xTiTnrliW65rlwud8I/100.gif\",\"img_2\":\"https://media3.giphy.com/media/vfiMa4Q4c7awg/100.gif\",\"img_1\":\"https://media4.giphy.com/media/TlK63EuTL8tjEdonXig/100.gif\",\"created_on\":1487869943}";
				break;
			case "fr":
				savedLevel = "{\"os\":\"IOS\",\"Level_ID\":\"lFBxIYOP\",\"Language\":\"fr\",\"url\":\"gifs.example/lFBxIYOP\",\"country\":\"US\",\"word\":\"gâteau\",\"Plays\":4,\"approved\":0,\"user_id\":\"USER000001\",\"platform\":\"Mobile\",\"img_4\":\"https://media3.giphy.com/media/tL0dThkTlU3jG/100.gif\",\"creator_name\":\"player1\",\"img_3\":\"https://media3.giphy.com/media/xTiTnrliW65rlwud8I/100.gif\",\"img_2\":\"https://media3.giphy.com/media/vfiMa4Q4c7awg/100.gif\",\"img_1\":\"https://media4.giphy.com/media/TlK63EuTL8tjEdonXig/100.gif\",\"created_on\":1487869943}";
				break;
			case "it":
				savedLevel = "{\"os\":\"IOS\",\"Level_ID\":\"lFBxIYOP\",\"Language\":\"it\",\"url\":\"gifs.example/lFBxIYOP\",\"country\":\"US\",\"word\":\"torta\",\"Plays\":4,\"approved\":0,\"user_id\":\"USER000001\",\"platform\":\"Mobile\",\"img_4\":\"https://media3.giphy.com/media/tL0dThkTlU3jG/100.gif\",\"creator_name\":\"player1\",\"img_3\":\"https://media3.giphy.com/media/xTiTnrliW65rlwud8I/100.gif\",\"img_2\":\"https://media3.giphy.com/media/vfiMa4Q4c7awg/100.gif\",\"img_1\":\"https://media4.giphy.com/media/TlK63EuTL8tjEdonXig/100.gif\",\"created_on\":1487869943}";
				break;
			case "pt":
				savedLevel = "{\"os\":\"IOS\",\"Level_ID\":\"lFBxIYOP\",\"Language\":\"pt\",\"url\":\"gifs.example/lFBxIYOP\",\"country\":\"US\",\"word\":\"bolo\",\"Plays\":4,\"approved\":0,\"user_id\":\"USER000001\",\"platform\":\"Mobile\",\"img_4\":\"https://media3.giphy.com/media/tL0dThkTlU3jG/100.gif\",\"creator_name\":\"player1\",\"img_3\":\"https://media3.giphy.com/media/xTiTnrliW65rlwud8I/100.gif\",\"img_2\":\"https://media3.giphy.com/media/vfiMa4Q4c7awg/100.gif\",\"img_1\":\"https://media4.giphy.com/media/TlK63EuTL8tjEdonXig/100.gif\",\"created_on\":1487869943}";
				break;
			case "ru":
				savedLevel = "{\"os\":\"IOS\",\"Level_ID\":\"lFBxIYOP\",\"Language\":\"ru\",\"url\":\"gifs.example/lFBxIYOP\",\"country\":\"US\",\"word\":\"Торт\",\"Plays\":4,\"approved\":0,\"user_id\":\"USER000001\",\"platform\":\"Mobile\",\"img_4\":\"https://media3.giphy.com/media/tL0dThkTlU3jG/100.gif\",\"creator_name\":\"player1\",\"img_3\":\"https://media3.giphy.com/media/xTiTnrliW65rlwud8I/100.gif\",\"img_2\":\"https://media3.giphy.com/media/vfiMa4Q4c7awg/100.gif\",\"img_1\":\"https://media4.giphy.com/media/TlK63EuTL8tjEdonXig/100.gif\",\"created_on\":1487869943}";
				break;
			default:
				savedLevel = "{\"os\":\"IOS\",\"Level_ID\":\"lFBxIYOP\",\"Language\":\"en\",\"url\":\"gifs.example/lFBxIYOP\",\"country\":\"US\",\"word\":\"Cake\",\"Plays\":4,\"approved\":0,\"user_id\":\"USER000001\",\"platform\":\"Mobile\",\"img_4\":\"https://media3.giphy.com/media/tL0dThkTlU3jG/100.gif\",\"creator_name\":\"player1\",\"img_3\":\"https://media3.giphy.com/media/xTiTnrliW65rlwud8I/100.gif\",\"img_2\":\"https://media3.giphy.com/media/vfiMa4Q4c7awg/100.gif\",\"img_1\":\"https://media4.giphy.com/media/TlK63EuTL8tjEdonXig/100.gif\",\"created_on\":1487869943}";
				break;
			}

			GifInfo gif = GetGifFromJson(savedLevel);
			if (callback != null)
				callback(gif, savedLevel);
			
			yield break;
		}

		Debug.Log ("GetRandomGifLevelEnum");
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict ["Language"] = GameModel.instance.Language;
		dict ["apikey"] = "YOUR_BODY_API_KEY";
		// The body is the dictionary serialized by FromDictionaryToJson, encoded as ASCII and sent
		// as a POST with PostHeaders.
		WWW www = new WWW("https://gifs.example/randomGif/", System.Text.Encoding.ASCII.GetBytes(FromDictionaryToJson(dict)), PostHeaders());
		
		yield return www;
		
		// A request error and an empty body both give the callback null, null.
		if 	(www.error != null) {
			if (callback != null)
				callback(null, null);
		} else if (www.text == null || www.text == String.Empty) {
			if (callback != null)
				callback(null, null);
		} else {
			GifInfo gif = GetGifFromJson (www.text);
			if (callback != null)
				callback (gif, www.text);
		}
	}



	/// <summary>
	/// Starts from WWWForm's default headers and adds the x-api-key header.
	/// </summary>
	Dictionary<string,string> PostHeaders() {
		var headers = new WWWForm().headers;


		headers["x-api-key"] = ApiKey;
		return headers;
	}

	/// <summary>
	/// Builds JSON by concatenation: string values are quoted and List&lt;string&gt; values become
	/// arrays, e.g. Language "en" gives {"Language" : "en"}. Other value types add no entry. A
	/// comma follows every entry but the last by position.
	/// </summary>
	protected string FromDictionaryToJson(Dictionary<string, object> dictionary) {
		string json = "{";

		int count = 0;

		foreach (string key in dictionary.Keys) {
			if (dictionary [key] is string) {
				json += "\"" + key + "\" : \"" + dictionary [key] + "\"";
			} else if (dictionary [key] is List<string>) {
				string temp = string.Join ("\",\"", ((List<string>)dictionary [key]).ToArray ());
				temp = "[\"" + temp + "\"]";
				json += "\"" + key + "\" : " + temp;
			}

			if (count < dictionary.Count - 1) {
				json += ",";
			}

			count++;
		}
		json += "}";
		return json;
	}


	/// <summary>
	/// Sent as the x-api-key header by PostHeaders.
	/// </summary>
	private const string ApiKey = "YOUR_API_KEY";
}
