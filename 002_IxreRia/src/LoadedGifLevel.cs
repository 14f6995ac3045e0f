/*
 * Holds one downloaded level (its parsed GifInfo, raw JSON, ID and four clip file names) and
 * persists it in PlayerPrefs under per-language keys for either the current or the next level.
 * Init(bool) rebuilds a level from those keys and from the .mp4 files in the persistent data
 * folder, leaving LevelID null when anything is missing. Save writes the keys, and promoting a
 * next level to current moves its ID and JSON entries across. Clear empties the current-level keys
 * and deletes the level's clip files, and equality and hashing use LevelID alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSONV;
using System.IO;

public class LoadedGifLevel : ScriptableObject, IEquatable<LoadedGifLevel>
{    
    public bool IsLoaded;
    public string LevelID;

    /// <summary>
    /// Two instances with the same LevelID are equal regardless of their files or load state; a
    /// level with no LevelID equals none.
    /// </summary>
    public bool Equals(LoadedGifLevel obj)
    {
        if (obj == null) return false;
        if (obj.GetType() != GetType()) return false;
        return LevelID != null && LevelID.Equals(obj.LevelID);
    }

    public override int GetHashCode()
    {
        return LevelID == null ? 0 : LevelID.GetHashCode();
    }

    public GifInfo GifLevel;
    public List<string> FileNames = new List<string>();

    public bool RemoteFetch;

    /// <summary>
    /// These key prefixes get the language and then a suffix (ID, GifInfo or Level0 to Level3)
    /// appended, for example CurrentLevel + language + "ID".
    /// </summary>
    const string CurrentLevel = "GifLoaderModelCurrentLevel";
    const string NextLevel = "GifLoaderModelNextLevel";

    public bool IsCurrent;

    public string GifJson;

    /// <summary>
    /// Copies another level, using a new GifInfo built from the source's and a new list of its file
    /// names. Concatenating with string.Empty turns a null ID or JSON into an empty string. The
    /// loaded flag comes from the source's RemoteFetch, not from its IsLoaded.
    /// </summary>
    public void Init(bool isCurrent, LoadedGifLevel oldLevel)
    {
        IsCurrent = isCurrent;
        LevelID = string.Empty + oldLevel.LevelID;
        GifJson = string.Empty + oldLevel.GifJson;
        GifLevel = new GifInfo(oldLevel.GifLevel);
        FileNames = new List<string>(oldLevel.FileNames);
        IsLoaded = oldLevel.RemoteFetch;
    }

    public void Init(bool isCurrent)
    {
        IsCurrent = isCurrent;

        string currOrNext;

        if (isCurrent)
        {
            currOrNext = CurrentLevel;
        }
        else
        {
            currOrNext = NextLevel;
        }
        // Because the keys are per language, switching language reads a different saved level.
        currOrNext += GameModel.instance.Language;

        string levelID = PlayerPrefs.GetString(currOrNext + "ID", string.Empty);
        // Each early return sets LevelID to null and leaves IsLoaded and the other fields
        // unchanged; only a full success sets IsLoaded.
        if (levelID == string.Empty)
        {
            LevelID = null;
            return;
        }


        string jsonString = PlayerPrefs.GetString(currOrNext + "GifInfo", string.Empty);

        if (jsonString == string.Empty)
        {
            LevelID = null;
            return;
        }

        GifInfo gif = GetGifFromJson(jsonString);

        if (gif == null)
        {
            LevelID = null;
            return;
        }


        List<string> fileNames = new List<string>();

        for (int i = 0; i < 4; i++)
        {
            // File names are built from the LevelID inside the parsed JSON plus the index, so ID
            // abc gives abc0.mp4 to abc3.mp4. The separately stored ID is used only for the
            // LevelID field.
            string fileName = gif.LevelID + i + ".mp4";


            if (fileName == string.Empty || !File.Exists(Path.Combine(Application.persistentDataPath, fileName)))
            {
                LevelID = null;
                return;
            }
            fileNames.Add(fileName);
        }

        GifJson = jsonString;
        GifLevel = gif;
        FileNames = fileNames;
        LevelID = levelID;
        IsLoaded = true;
    }

    public void Clear()
    {
        // The current-level keys are used whichever slot this instance was loaded from.
        string currOrNext = CurrentLevel;
        currOrNext += GameModel.instance.Language;

        // The ID is captured to build the file names. A failed delete is swallowed, so the
        // remaining files and keys are still cleared.
        string levelID = LevelID;

        IsCurrent = false;
        IsLoaded = false;
        PlayerPrefs.SetString(currOrNext + "GifInfo", string.Empty);
        PlayerPrefs.SetString(currOrNext + "GifInfo", string.Empty);
        PlayerPrefs.SetString(currOrNext + "ID", string.Empty);

        for (int i = 0; i < 4; i++)
        {
            try
            {
                if (File.Exists(Path.Combine(Application.persistentDataPath, levelID + i + ".mp4")))
                {
                    File.Delete(Path.Combine(Application.persistentDataPath, levelID + i + ".mp4"));
                }
            }
            catch
            {
            }
            PlayerPrefs.SetString(currOrNext + "Level" + i, string.Empty);
        }
    }

    public bool Save(bool isCurrent)
    {
        bool retVal = true;
        // This is the promotion path, taken only when an instance that is not current is saved as
        // current. Its ID and JSON move from the next-level keys to the current-level keys, and
        // the next-level entries are emptied.
        if (IsCurrent != isCurrent && isCurrent)
        {
            string oldID = LevelID;
            string currOrNext;
            if (IsCurrent)
            {
                currOrNext = CurrentLevel;
            }
            else
            {
                currOrNext = NextLevel;
            }

            string newCurrOrNext;
            if (isCurrent)
            {
                newCurrOrNext = CurrentLevel;
            }
            else
            {
                newCurrOrNext = NextLevel;
            }
            newCurrOrNext += GameModel.instance.Language;
            currOrNext += GameModel.instance.Language;

            PlayerPrefs.SetString(newCurrOrNext + "ID", LevelID);
            PlayerPrefs.SetString(currOrNext + "ID", string.Empty);
            PlayerPrefs.SetString(newCurrOrNext + "GifInfo", GifJson);
            PlayerPrefs.SetString(currOrNext + "GifInfo", string.Empty);

            // The keys have already moved by the time of this check, so a list without four names
            // returns false after the move.
            if (FileNames.Count != 4)
            {
                return false;
            }

            for (int i = 0; i < 4; i++)
            {
                // This path rebuilds the file names from the ID but does not write the Level0 to
                // Level3 keys.
                FileNames[i] = oldID + i + ".mp4";
            }
            IsCurrent = isCurrent;
        }
        else
        {
            // Otherwise this writes the ID, the JSON and the four file names under the chosen
            // slot's keys. Both successful paths then set IsLoaded to true.
            if (FileNames.Count != 4)
            {
                return false;
            }
            string currOrNext;
            if (isCurrent)
            {
                currOrNext = CurrentLevel;
            }
            else
            {
                currOrNext = NextLevel;
            }
            currOrNext += GameModel.instance.Language;


            PlayerPrefs.SetString(currOrNext + "ID", LevelID);
            PlayerPrefs.SetString(currOrNext + "GifInfo", GifJson);
            for (int i = 0; i < 4; i++)
            {
                PlayerPrefs.SetString(currOrNext + "Level" + i, FileNames[i]);
            }
        }

        IsLoaded = true;
        return retVal;
    }

    GifInfo GetGifFromJson(string txt)
    {
        try
        {
            // If the text is not a JSON object, dict is null and the first lookup throws, and any
            // value that is not a string also throws. The catch turns either case into a null
            // result, which Init treats as no saved level.
            IDictionary dict = Json.Deserialize(txt) as IDictionary;

            List<string> imgs = new List<string>();

            string word = (string)dict["word"];
            string lang = (string)dict["Language"];


            imgs.Add((string)dict["img_1"]);
            imgs.Add((string)dict["img_2"]);
            imgs.Add((string)dict["img_3"]);
            imgs.Add((string)dict["img_4"]);


            string name = (string)dict["creator_name"];

            // A missing creator_name yields null, which passes this check unchanged.
            if (name == "xx" || name == string.Empty)
            {
                name = "anonymous".Localize();
            }

            GifInfo gif = new GifInfo(word, imgs, lang, string.Empty, (string)dict["Level_ID"], name, string.Empty, false);

            return gif;
        }
        catch
        {
            Debug.Log("CATCH");
            return null;
        }
    }

}
