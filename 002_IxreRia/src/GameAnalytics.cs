/*
 * Reports player actions to Unity Analytics and decides at which level to ask for a rating. Awake
 * finds GameControl on the main camera and subscribes to its state-change and click events. Start
 * then stores a target rating level in PlayerPrefs if none exists yet. Listed click names, going
 * home, winning and quitting each send a custom event with coin and level details. When play
 * starts at the stored level, GameControl is asked to show the rating prompt.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class GameAnalytics : MonoBehaviour
{
    public const string playerPrefsKey = "Country";

    private GameControl gameControl;

    private static Dictionary<string, int> ib;

    private const string RATE_US_KEY = "rate_us_level_unity";

    private const string RATE_US_KEY_LEVEL = "rate_us_level_unity_level";

    public GameAnalytics()
    {
    }

    private void Awake()
    {
        // Camera.main must exist and carry a GameControl, or the subscriptions below throw a
        // NullReferenceException.
        gameControl = Camera.main.GetComponent<GameControl>();
        gameControl.GameStateChangedDelgate += CurrentGameState;
        gameControl.ClickityActionDelgate += Clickity;
        gameControl.ShareAppDelegate += network => SendAnalytics("Share App " + network);
        gameControl.AskForHelpDelegate += network => SendAnalytics("Ask For Help " + network);
        gameControl.RateDelegate += stars => SendAnalytics("Rate " + stars);
    }

    void OnApplicationQuit()
    {
        SendAnalytics("Closing Session");
    }

    private void Start()
    {
        SetRateUs();
    }

    private void Clickity(string click)
    {
        // Only the listed click names are reported; any other value reaches default and is
        // dropped.
        switch (click)
        {
            case "HelpFacebook":
            case "HelpTwitter":
            case "HelpMore":
            case "HelpSMS":
            case "HelpMail":
            case "HelpWhatsApp":
            case "HelpPinterest":
            case "HelpInstagram":
            case "HelpMessenger":
            case "buy1skips":
            case "buy1letters":
            SendAnalytics(click);
            return;
            default:
            return;
        }
    }

    private void ShowRate(string data)
    {
        if (data == null || gameControl == null)
        {
            return;
        }
        // The rating request goes back through GameControl's own click handling as the action
        // "Rate".
        gameControl.Clickity(data);
    }

    private void SetRateUs()
    {
        int completedLevel = GameModel.instance.CompletedLevel;
        int rateUs = GetRateUs();
        // The target is computed only while none is stored, so a nonzero value persists across
        // launches.
        if (rateUs == 0)
        {
            if (completedLevel <= 9)
            {
                PlayerPrefs.SetInt(RATE_US_KEY, 9);
            }
            else
            {
                // The target is set five levels ahead, plus 4, 3, 2 or 1 for the first divisor
                // among 5, 6, 7 and 8 that fits. For example, level 13 gives 18, which is
                // divisible by 6, so the target becomes 21.
                int num = completedLevel + 5;
                if (num % 5 == 0)
                {
                    PlayerPrefs.SetInt(RATE_US_KEY, num + 4);
                    return;
                }
                if (num % 6 == 0)
                {
                    PlayerPrefs.SetInt(RATE_US_KEY, num + 3);
                    return;
                }
                if (num % 7 == 0)
                {
                    PlayerPrefs.SetInt(RATE_US_KEY, num + 2);
                    return;
                }
                if (num % 8 == 0)
                {
                    PlayerPrefs.SetInt(RATE_US_KEY, num + 1);
                    return;
                }
                PlayerPrefs.SetInt(RATE_US_KEY, num);
            }
            Debug.Log("**** we will rate on ****" + GetRateUs());
        }
    }

    private int GetRateUs()
    {
        // Zero means no rating target has been stored yet.
        return PlayerPrefs.GetInt(RATE_US_KEY, 0);
    }

    private void SendAnalytics(string name)
    {
        // Every event carries the same five fields read from GameModel.instance, so it must be
        // initialised before any event fires.
        Analytics.CustomEvent(name, new Dictionary<string, object>
        {
			{"Coins", GameModel.instance.userInfo.coins},
            {"word", GameModel.instance.gameInfo.Word},
            {"Language", GameModel.instance.userInfo.Language},
            {"Type", GameModel.instance.gameInfo.levelType},
            {"Level", GameModel.instance.gameInfo.idLevel}
        });
    }

    private void CurrentGameState(GameStateEnum CurrentGameState)
    {
        switch (CurrentGameState)
        {
            case GameStateEnum.Playing:
            {
                int completedLevel = GameModel.instance.CompletedLevel;
                // The second key records the level that already prompted, so the rating request is
                // not repeated when Playing recurs at the same level.
                if (completedLevel == GetRateUs() && PlayerPrefs.GetInt(RATE_US_KEY_LEVEL, 0) != completedLevel)
                {
                    PlayerPrefs.SetInt(RATE_US_KEY_LEVEL, completedLevel);
                    ShowRate("Rate");
                }
                break;
            }
            case GameStateEnum.ShouldGoHome:
            SendAnalytics("Went home");
            break;
            case GameStateEnum.ShouldWin:
            SendAnalytics("Level Won");
            break;
        }
    }
}
