/*
 * Keeps the player's profile in PlayerPrefs: each counter and string property reads or writes its
 * own key on every access, with no in-memory copy. UserID creates and stores an ID on its first
 * read, so later reads return the same value. ProfileImage alone keeps an in-memory texture: it
 * decodes the stored base64 PNG once, and on set it writes both the field and PlayerPrefs.
 */
using UnityEngine;

public static class ProfileData
{

    public static int LevelsCreated
    {
        get
        {
            return PlayerPrefs.GetInt("ProfileDataLevelsCreated", 0);
        }
        set
        {
            PlayerPrefs.SetInt("ProfileDataLevelsCreated", value);
        }
    }

    public static int LikeCount
    {
        get
        {
            return PlayerPrefs.GetInt("ProfileDataLikeCount", 0);
        }
        set
        {
            PlayerPrefs.SetInt("ProfileDataLikeCount", value);
        }
    }

    public static int WinCount
    {
        get
        {
            return PlayerPrefs.GetInt("ProfileDataWinCount", 0);
        }
        set
        {
            PlayerPrefs.SetInt("ProfileDataWinCount", value);
        }
    }

    public static int PlayCount
    {
        get
        {
            return PlayerPrefs.GetInt("ProfileDataPlayCount", 0);
        }
        set
        {
            PlayerPrefs.SetInt("ProfileDataPlayCount", value);
        }
    }
 
    public static string UserName
    {
        get
        {
            // Defaults to "xx", the same placeholder SocialLevelData uses for an empty creator
            // name.
            return PlayerPrefs.GetString("ProfileDataUserName", "xx");
        }
        set
        {
            PlayerPrefs.SetString("ProfileDataUserName", value);
        }
    }

    public static string UserID
    {
        get
        {
            string userID = PlayerPrefs.GetString("ProfileDataUserID", "");
            // An empty stored value counts as unset, so assigning "" through the setter makes the
            // next read generate and store a fresh ID from RandomIdGenerator.GetBase62(10).
            if (userID == "")
            {
                userID = RandomIdGenerator.GetBase62(10);
                PlayerPrefs.SetString("ProfileDataUserID", userID);
            }
            return userID;
        }
        set
        {
            PlayerPrefs.SetString("ProfileDataUserID", value);
        }
    }

    public static string FacebookID
    {
        get
        {
            return PlayerPrefs.GetString("ProfileDataFacebookID", "");
        }
        set
        {
            PlayerPrefs.SetString("ProfileDataFacebookID", value);
        }
    }

    public static string Token
    {
        get
        {
            return PlayerPrefs.GetString("ProfileDataToken","");
        }
        set
        {
            PlayerPrefs.SetString("ProfileDataToken", value);
        }
    }

    /// <summary>
    /// In-memory copy behind ProfileImage; assigning it directly skips PlayerPrefs, so a later run
    /// loads the previously stored image instead.
    /// </summary>
    public static Texture2D profileImage;
    public static Texture2D ProfileImage
    {
        get
        {
            if (profileImage != null)
            {
                return profileImage;
            }
            string imageString = PlayerPrefs.GetString("ProfileDataImage", "");
            // With nothing stored, nothing is cached, so every read rechecks PlayerPrefs.
            if (imageString == "")
            {
                return null;
            }
            int width = PlayerPrefs.GetInt("ProfileDataImage_w");
            int height = PlayerPrefs.GetInt("ProfileDataImage_h");
            Texture2D textureFromData = new Texture2D(width, height);
            byte[] byteTexture = System.Convert.FromBase64String(imageString);
            // LoadImage resizes to the PNG, so the stored size only seeds the constructor.
            textureFromData.LoadImage(byteTexture);
            profileImage = textureFromData;
            return textureFromData;
        }
        set
        {
            profileImage = value;
            byte[] bytes = value.EncodeToPNG();
            string encodedImage = System.Convert.ToBase64String(bytes);
            // PlayerPrefs holds only strings, ints and floats, so the image goes in as a base64
            // PNG string and its size under separate keys.
            PlayerPrefs.SetString("ProfileDataImage", encodedImage);
            PlayerPrefs.SetInt("ProfileDataImage_w", value.width);
            PlayerPrefs.SetInt("ProfileDataImage_h", value.height);
        }
    }
}
