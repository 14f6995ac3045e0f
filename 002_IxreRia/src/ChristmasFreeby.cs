/*
 * Grants 5 free skips once. Awake starts a coroutine that exits if the PlayerPrefs flag exists.
 * Otherwise it asks a time server for the current time and compares the reply with fixed start and
 * end values.
 */
using System.Collections;
using System;
using UnityEngine;

public class ChristmasFreeby : MonoBehaviour
{
    string KEY = string.Empty; //CHANGE THIS ON EVERY SPECIAL DAY
    System.TimeSpan Difference;
    // Use this for initialization
    void Start()
    {

    }

    void Awake()
    {
        StartCoroutine(checkForFreeby());
    }

    IEnumerator checkForFreeby()
    {
        //check hashkey for special days
        if (PlayerPrefs.HasKey(KEY))
            yield break;

        //check time
        WWW www = new WWW("https://time.example/Time?ApiKey=YOUR_API_KEY");

        yield return www;

        // A failed request or empty reply sets no flag, so the check runs again on the next
        // launch.
        if (www.error != null || www.text == string.Empty)
            yield break;


        //check time
        long startTime, endTime, currTime;
        try
        {
            startTime = long.Parse("1482624000");
            endTime = long.Parse("1484438400");
            currTime = long.Parse(www.text);
        }
        catch
        {
            // A reply that isn't a whole number ends the check quietly.
            yield break;
        }

        // The window is inclusive at both ends.
        if (currTime < startTime || currTime > endTime)
            yield break;

        //Give user the appropriate freeby
        GameModel.instance.Skips += 5;
        // The flag stops later launches from granting again.
        PlayerPrefs.SetInt(KEY, 1);
    }


    // Update is called once per frame
    void Update()
    {

    }
}
