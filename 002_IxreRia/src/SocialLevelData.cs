/*
 * Holds one shared level's word, author, IDs and counters, refreshes the counters from the level
 * server and lazily loads its thumbnail. init(json, isLocalData) fills the fields, then starts
 * FetchMetaDataEnum on GameModel.instance; the reply overwrites the counters, fires ChangeCallback
 * and starts SocialModel's SaveLevels. GetThumbnail tries the in-memory texture, then PlayerPrefs,
 * and otherwise starts a download and returns null. The download caches the image and fires
 * ChangeCallback so callers can ask again.
 */
using System;
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using MiniJSONV;

[Serializable]
public class SocialLevelData : UnityEngine.ScriptableObject, System.IEquatable<SocialLevelData>
{

    private const string ThumbnaillURL = "https://s3.amazonaws.com/gif-shared-levels/";

    public int LikeCount = 0;
    public int WinCount = 0;
    public int PlayCount = 0;
    public bool Featured = false;

    public string LevelID;
    public string CreatorID;
    public string Word;
    public string Author;
    private Texture2D thumbnail;

    public Action ChangeCallback;

    public SocialLevelData() {
    }

    public Texture2D GetThumbnail()
    {
        if (thumbnail != null)
        {
            return thumbnail;
        }
        // Cache keys are per level: for LevelID "abc" the base64 PNG sits under "Thumbnailabc" and
        // its size under "Thumbnailabc_w" and "Thumbnailabc_h". InboxItemData uses the same keys,
        // so either class finds the other's download.
        string thumbnailString = PlayerPrefs.GetString("Thumbnail"+LevelID, string.Empty);
        if (thumbnailString == string.Empty)
        {
            string url = SocialLevelData.ThumbnaillURL + LevelID + ".jpg";
            GameModel.instance.StartCoroutine(GetThumbnailEnum(url));
            return null;
        }
        int width = PlayerPrefs.GetInt("Thumbnail"+LevelID+"_w");
        int height = PlayerPrefs.GetInt("Thumbnail"+LevelID+"_h");
        Texture2D textureFromData = new Texture2D(width, height);
        byte[] byteTexture = Convert.FromBase64String(thumbnailString);
        // LoadImage resizes the texture to the decoded PNG, so the stored size only seeds the
        // constructor.
        textureFromData.LoadImage(byteTexture);
        thumbnail = textureFromData;
        return textureFromData;
    }

    private void SetThumbnail(Texture2D value)
    {
        thumbnail = value;
        byte[] bytes = value.EncodeToPNG();
        string encodedImage = Convert.ToBase64String(bytes);
        PlayerPrefs.SetString("Thumbnail"+LevelID, encodedImage);
        PlayerPrefs.SetInt("Thumbnail"+LevelID+"_w", value.width);
        PlayerPrefs.SetInt("Thumbnail"+LevelID+"_h", value.height);
    }

    void FetchMetaData()
    {
        GameModel.instance.StartCoroutine(FetchMetaDataEnum());
    }

    System.Collections.IEnumerator FetchMetaDataEnum()
    {
        string txt = "{\"id\":\""+LevelID+"\",\"apikey\":\"YOUR_API_KEY\"}";
        WWWForm form = new WWWForm();
        Dictionary<string, string> headers = form.headers;
        // Passing a body makes WWW send a POST; only the form's headers are used, not its fields.
        WWW www = new WWW("https://gif.levels-server.example/", Encoding.UTF8.GetBytes(txt), headers);
        yield return www;

        Debug.Log(www.text);
        var json = (System.Collections.IDictionary) Json.Deserialize(www.text);
        // A failed request or an unreadable reply keeps the counts the level has.
        if (www.error != null || json == null) yield break;
        // Values are unboxed as long before narrowing to int, so any other boxed type throws
        // InvalidCastException. A missing key gives 0, and Featured is true whenever the key
        // exists, whatever its value.
        WinCount = json.Contains("Wins") ? (int)(long)json["Wins"] : 0;
        PlayCount = json.Contains("Plays") ? (int)(long)json["Plays"] : 0;
        LikeCount = json.Contains("Like") ? (int)(long)json["Like"] : 0;
        Featured = json.Contains("Featured");

        if (ChangeCallback != null)
        {
            ChangeCallback();
        }

        SocialModel.instance.StartCoroutine(SocialModel.instance.SaveLevels());
    }

    /// <summary>
    /// Sets up a new level owned by the current player; reading ProfileData.UserID may create and
    /// store an ID. Fetches no metadata.
    /// </summary>
    public void init()
    {
        LikeCount = 0;
        WinCount = 0;
        PlayCount = 0;
        Featured = false;
        LevelID = "";
        CreatorID = ProfileData.UserID;
        Word = "";
        Author = ProfileData.UserName;
    }

    /// <summary>
    /// isLocalData picks the key scheme. Server data uses keys such as "word", "creator_name" and
    /// "Level_ID", with optional counters, while saved data uses the field names and needs every
    /// key.
    /// </summary>
    public void init(System.Collections.IDictionary json, bool isLocalData)
    {
        if (!isLocalData)
        {
            Word = (string)  json["word"];
            Author = (string)  json["creator_name"];
            // An empty creator name becomes "xx", the default ProfileData.UserName returns.
            Author = (Author == "") ? "xx" : Author;
            WinCount = json.Contains("Wins") ? (int)(long)json["Wins"] : 0;
            PlayCount = json.Contains("Plays") ? (int)(long)json["Plays"] : 0;
            LikeCount = json.Contains("Like") ? (int)(long)json["Like"] : 0;
            Featured = json.Contains("Featured");
            CreatorID = (string)  json["user_id"];
            LevelID = (string)  json["Level_ID"];
        }
        else
        {
            Word = (string)  json["Word"];
            Author = (string)  json["Author"];
            WinCount = (int) (long) json["WinCount"];
            PlayCount = (int) (long) json["PlayCount"];
            LikeCount = (int) (long) json["LikeCount"];
            Featured = (bool) json["Featured"];
            CreatorID = (string)  json["CreatorID"];
            LevelID = (string)  json["LevelID"];
        }
        FetchMetaData();
    }

    public void GetThumbnailRemote()
    {
        if (GetThumbnail()!= null)
        {
            if (ChangeCallback != null)
            {
                ChangeCallback();
            }
            return;
        }
        string url = SocialLevelData.ThumbnaillURL + LevelID + ".jpg";
        GameModel.instance.StartCoroutine(GetThumbnailEnum(url));
    }

    public System.Collections.IEnumerator GetThumbnailEnum(string url)
    {
        using WWW www = new WWW(url);
        yield return www;
        if(www.error == null && www.texture != null)
        {
            SetThumbnail(www.texture);
            if (ChangeCallback != null)
            {
                ChangeCallback();
            }
        }
    }

    public override string ToString()
    {
        return LevelID;
    }

    /// <summary>
    /// Equality rests on LevelID alone.
    /// </summary>
    public bool Equals(SocialLevelData other) {
        return this.LevelID == other.LevelID;
    }

    public bool Equals(string other) {
        return this.LevelID == other;
    }
}
