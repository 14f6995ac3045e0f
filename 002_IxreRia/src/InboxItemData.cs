/*
 * Holds one inbox row's text cells, type, level ID and share link, and lazily loads that level's
 * thumbnail. GetThumbnail returns the in-memory texture, or else the copy cached in PlayerPrefs
 * under the same "Thumbnail"+LevelID keys SocialLevelData uses. Otherwise it starts
 * GetThumbnailEnum on GameModel.instance and returns null. The download caches the texture and
 * fires ChangeCallback so the caller can fetch it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class InboxItemData { 

    private const string ThumbnaillURL = "https://s3.amazonaws.com/gif-shared-levels/";

    public List<string> CellText;
    public InboxType ItemType;
    public string LevelID;
    public string ShareLink;
    private Texture2D thumbnail;

    /// <summary>
    /// Called after a downloaded thumbnail is cached; null skips notification.
    /// </summary>
    public Action ChangeCallback;

    public InboxItemData() {
    }

    public Texture2D GetThumbnail()
    {
        if (thumbnail != null)
        {
            return thumbnail;
        }
        string thumbnailString = PlayerPrefs.GetString("Thumbnail"+LevelID, string.Empty);
        if (thumbnailString == string.Empty)
        {
            string url = InboxItemData.ThumbnaillURL + LevelID + ".jpg";
            GameModel.instance.StartCoroutine(GetThumbnailEnum(url));
            return null;
        }
        int width = PlayerPrefs.GetInt("Thumbnail"+LevelID+"_w");
        int height = PlayerPrefs.GetInt("Thumbnail"+LevelID+"_h");
        Texture2D textureFromData = new Texture2D(width, height);
        byte[] byteTexture = Convert.FromBase64String(thumbnailString);
        textureFromData.LoadImage(byteTexture);
        thumbnail = textureFromData;
        return textureFromData;
    }

    private void SetThumbnail(Texture2D value)
    {
        thumbnail = value;
        // Re-encoding as PNG keeps the cache in one format although the download is a .jpg.
        byte[] bytes = value.EncodeToPNG();
        string encodedImage = Convert.ToBase64String(bytes);
        PlayerPrefs.SetString("Thumbnail"+LevelID, encodedImage);
        PlayerPrefs.SetInt("Thumbnail"+LevelID+"_w", value.width);
        PlayerPrefs.SetInt("Thumbnail"+LevelID+"_h", value.height);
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
}
