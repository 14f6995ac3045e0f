/*
 * The small types the game's scripts pass around: the screen states, transitions, sounds, the
 * three-way answer of the social calls, one level's data (GameInfo), one GIF level (GifInfo), the
 * package list, the player's saved progress (UserInfo) and a leaderboard row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum GameStateEnum {
	StartLoading, DoneLoading, Transitioning, HomeScreen, Playing, ShouldGoHome, ShouldGoToGameplay, ShouldGoToGifGameplay,
	ShouldGoToSettings, Settings, ShouldGoHomeFromSettings, ShouldWin, Won, ShouldGoToGameplayFromWin, ShouldGoHomeFromWin,
	ShouldGoToLeaderboard, Leaderboard, ShouldGoHomeFromLeaderboard, ShouldGoToDaily, Daily, ShouldWinDaily, ShouldGoHomeFromDaily,
	ShouldGoToFactory, Factory, ShouldGoHomeFromFactory
}

public enum TransitionsEnum { Fade, Pop, Left, Right, Top, Bottom }

public enum SoundType { Tick, Winning }

public enum PressLength { Short, Long }

public enum InboxType { Help, Like, Won }

public enum Toggles { SoundToggle, SocialNotificationsToggle }

/// <summary>True, False, or Fail when the server could not be reached.</summary>
public enum Booly { True, False, Fail }

/// <summary>One level as the game shows it.</summary>
[Serializable]
public class GameInfo {
	public string Word = "";
	public string Title = "";
	[NonSerialized] public Texture2D[] images;
	public int Layout = 4;
	public int levelType;
	public int idLevel;
	public string idDay = "";
	public string filePrefix = "";
	public string help = "";
	public string help_url = "";
	public int CoinValue = 10;
	public string Sender = "";
	public string Language = "";
	public string DeepLinkID = "";
	[NonSerialized] public Texture2D thumbnail;
	public string thumbnail_url = "";
	public string shared_url = "";

	/// <summary>Drops a won level's pictures, so they are not kept in memory.</summary>
	public static void RemoveImages(GameInfo info) {
		if (info != null) {
			info.images = null;
		}
	}
}

/// <summary>One GIF level: its word, the addresses of its four GIFs, who made it.</summary>
public class GifInfo {
	public string Word;
	public List<string> GifURLS;
	public string Language;
	public string Title;
	public string LevelID;
	public string Author;
	public string Thumbnail;
	public bool IsDeepLink;
	/// <summary>The maker's player ID, known for a level opened from its link.</summary>
	public string CreatorID;

	public GifInfo(string word, List<string> gifURLS, string language, string title, string levelID, string author, string thumbnail, bool isDeepLink) {
		Word = word;
		GifURLS = gifURLS;
		Language = language;
		Title = title;
		LevelID = levelID;
		Author = author;
		Thumbnail = thumbnail;
		IsDeepLink = isDeepLink;
	}

	public GifInfo(GifInfo other) : this(other.Word, new List<string>(other.GifURLS), other.Language, other.Title, other.LevelID, other.Author, other.Thumbnail, other.IsDeepLink) {
	}
}

/// <summary>One pack of levels, as listed in Resources/Packages.json.</summary>
[Serializable]
public class PackageInfo {
	public string PackageID;
	public string Name;
	public string File;
	public string Language;
	public int Category;
	public int CanPurchase;
	public int Price;
	public int numLevels;
}

[Serializable]
public class PackagesInfo {
	public List<PackageInfo> packages = new List<PackageInfo>();
}

/// <summary>The player's progress, saved between runs.</summary>
[Serializable]
public class UserInfo {
	public int coins = 100;
	public int Skips = 1;
	public int Reveals = 3;
	public string Language = "el";
	public List<string> unlockedPackages = new List<string>();
	public Dictionary<string, List<int>> Levels = new Dictionary<string, List<int>>();
}

/// <summary>One row of the friends leaderboard.</summary>
public class HighScoreObject : MonoBehaviour {
	public Text Rank;
	public Text Name;
	public Text Score;
	public Image Picture;
	public string UserID;

	public void initialize(int rank, string name, int score, Sprite picture, bool isMe, string userID) {
		Rank.text = rank.ToString();
		Name.text = name;
		Score.text = score.ToString();
		if (picture != null) {
			Picture.sprite = picture;
		}
		Name.color = isMe ? Color.green : Color.white;
		UserID = userID;
	}
}
