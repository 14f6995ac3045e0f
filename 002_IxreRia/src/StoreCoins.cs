/*
 * Shows the current coin count in the Text component on this object and recolors it when the game
 * state changes. Subscriptions are added in OnEnable and removed in OnDisable. Both handlers look
 * up the Text lazily.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreCoins : MonoBehaviour
{
    Text text;
    Color normal_color;
    // Start is called before the first frame update
    void Start()
    {

    }

    void OnEnable()
    {
        // ChangeText runs at once so the label is current on enable. The color only updates on the
        // next state change.
        GameModel.instance.CoinChangedDelegate += ChangeText;
        // The state subscription is made only when a GameControl exists at enable time.
        if (GameModel.instance.gameControl != null)
        {
            GameModel.instance.gameControl.GameStateChangedDelgate += StateChange;
        }
        ChangeText();
    }

    private void StateChange(GameStateEnum newGameState)
    {
        // The second check returns early when this object has no Text component.
        if (text == null)
        {
            text = gameObject.GetComponent<Text>();
        } if (text == null)
        {
            return;
        }
        switch (newGameState)
        {
            case GameStateEnum.StartLoading:
            case GameStateEnum.DoneLoading:
            case GameStateEnum.ShouldGoToDaily:
            case GameStateEnum.Daily:
            case GameStateEnum.ShouldWinDaily:
            case GameStateEnum.ShouldGoHomeFromDaily:
            case GameStateEnum.ShouldGoToFactory:
            case GameStateEnum.ShouldGoHomeFromFactory:
            case GameStateEnum.ShouldGoToGameplay:
            case GameStateEnum.Playing:
            case GameStateEnum.ShouldGoHome:
            case GameStateEnum.ShouldGoToSettings:
            case GameStateEnum.Settings:
            case GameStateEnum.ShouldGoHomeFromSettings:
            case GameStateEnum.ShouldGoToLeaderboard:
            case GameStateEnum.ShouldGoHomeFromLeaderboard:
            case GameStateEnum.ShouldWin:
            case GameStateEnum.ShouldGoHomeFromWin:
            case GameStateEnum.Won:
            case GameStateEnum.ShouldGoToGameplayFromWin:
                // Every listed state uses one fixed RGB color, and any other state uses white.
                text.color = new Color(71f / 255, 125f / 255, 163f / 255);
                break;
            default:
                text.color = Color.white;
                break;
        }
    }

    private void ChangeText()
    {
        if (text == null)
        {
            text = gameObject.GetComponent<Text>();
        }
        if (text != null)
        {
            text.text = GameModel.instance.Coins.ToString();
        }
    }

    void OnDisable()
    {
        // GameModel may already be gone when this object is disabled during teardown, and in that
        // case unsubscribing is skipped.
        if (GameModel.instance == null)
        {
            return;
        }
        GameModel.instance.CoinChangedDelegate -= ChangeText;
        if (GameModel.instance.gameControl != null)
        {
            GameModel.instance.gameControl.GameStateChangedDelgate -= StateChange;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
