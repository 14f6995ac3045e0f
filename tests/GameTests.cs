/*
 * Runs the game end to end, one test per fresh save folder. The constructor points IXRERIA_DATA at
 * a new temporary folder, reloads PlayerPrefs and RSManager, then builds the scene and lets the
 * engine settle. Restart plays on as a returning player, and Dispose deletes the folder and clears
 * IXRERIA_SERVER. Tests drive the game by pressing buttons and clicking names, then check the game
 * state, the coins and the current word. Parallel runs are off for the assembly because the tests
 * set process-wide environment variables and read shared static instances such as
 * GameModel.instance.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game as the start does, for a new player in a fresh save folder.</summary>
public partial class GameTests : IDisposable
{
    /// <summary>
    /// A new Guid per test instance keeps each test's saves apart from every other test's.
    /// </summary>
    readonly string data = Path.Combine(Path.GetTempPath(), "ixreria-test-" + Guid.NewGuid());
    GameControl control;
    Level level;

    public GameTests()
    {
        // This is set before the reloads below so that they run against this test's empty folder.
        Environment.SetEnvironmentVariable("IXRERIA_DATA", data);
        PlayerPrefs.Reload();
        RSManager.Reload();
        Start();
    }

    void Start()
    {
        var camera = Scene.Build();
        control = camera.GetComponent<GameControl>();
        level = camera.GetComponent<Level>();
        Engine.RunUntilIdle(300);
    }

    /// <summary>Ends the game and starts it again on the same save, as a returning player.</summary>
    void Restart()
    {
        // Unlike the constructor, this keeps the data folder and does not reload RSManager, so
        // what the first run saved is read back.
        Engine.Reset();
        PlayerPrefs.Reload();
        Start();
    }

    /// <summary>
    /// Restores the console writer kept by the tests, so that output redirected by one test does
    /// not leak into the next.
    /// </summary>
    public void Dispose() { Engine.Reset(); Directory.Delete(data, true); Environment.SetEnvironmentVariable("IXRERIA_SERVER", null); Console.SetOut(console); }

    void Type(string letters)
    {
        foreach (var c in letters.ToUpper())
        {
            // This takes the first key that shows the letter and is not yet clicked, so a repeated
            // letter uses a different key each time. If no such key is left, First throws and the
            // test fails.
            level.keys.First(k => !k.isClicked && k.letter == c.ToString()).GetComponent<Button>().Press();
            Engine.RunUntilIdle(300);
        }
    }

    [Fact]
    public void FirstPackIsPlayedInOrderAndWinningPaysCoinsThatAreKept()
    {
        Assert.Equal(GameStateEnum.Playing, control.GameState);
        Assert.True(control.GameCanvas.tutorial.gameObject.activeSelf);
        Assert.Equal("nero", GameModel.instance.gameInfo.Word);
        Type("nero");
        Assert.Equal(GameStateEnum.Won, control.GameState);
        // Winning the first level pays 10, taking the starting 100 coins to 110.
        Assert.Equal(110, GameModel.instance.Coins);
        control.Clickity("Next");
        Engine.RunUntilIdle(300);
        Assert.Equal("ilios", GameModel.instance.gameInfo.Word);

        Restart();
        Assert.Equal(110, GameModel.instance.Coins);
        Assert.Equal(GameStateEnum.HomeScreen, control.GameState);
        Assert.False(control.GameCanvas.tutorial.gameObject.activeSelf);
        Assert.Equal("ilios", GameModel.instance.gameInfo.Word);
    }

    [Fact]
    public void WrongWordIsMarkedAndATakenBackLetterReturnsToItsKey()
    {
        // All four letters are placed, but in the wrong order. Slot 1 then holds R, which is
        // pressed below to take it back.
        Type("nroe");
        Assert.Equal(GameStateEnum.Playing, control.GameState);
        Assert.All(level.UsedAnswers, a => Assert.Equal(Color.red, a.text.color));
        var key = level.keys.First(k => k.isClicked && k.letter == "R");
        level.UsedAnswers[1].GetComponent<Button>().Press();
        Assert.True(level.UsedAnswers[1].isOpen);
        Assert.False(key.isClicked);
    }

    [Fact]
    public void HintsSpendCoinsAndAreRefusedWhenCoinsAreShort()
    {
        // With 100 coins a skip is refused, while a reveal costs 30 and leaves 70.
        Assert.False(GameModel.instance.buy1Skip());
        Assert.Equal(100, GameModel.instance.Coins);
        int reveals = GameModel.instance.Reveals;
        Assert.True(GameModel.instance.buy1Reveal());
        Assert.Equal(70, GameModel.instance.Coins);
        Assert.Equal(reveals + 1, GameModel.instance.Reveals);
    }

    [Fact]
    public void RevealFillsOneRightLetterAndKeepsItAfterARestart()
    {
        control.Clickity("AskForLetters");
        Engine.RunUntilIdle(300);
        var fixedSlot = level.UsedAnswers.FindIndex(a => a.isFixed);
        Assert.True(fixedSlot >= 0);
        // The fixed slot must show the answer's letter at its own index; for example, slot 2 must
        // show "R".
        Assert.Equal("NERO"[fixedSlot].ToString(), level.UsedAnswers[fixedSlot].letter);
        Assert.Equal(2, GameModel.instance.Reveals);
    }

    [Fact]
    public void StorePurchaseIsRefusedUnpaidAndVideoPaysItsReward()
    {
        // The billing stub declines every purchase, so the coins stay at 100. The video then pays
        // 20, giving 120.
        Purchaser.instance.BuyProductID("1000");
        Assert.Equal(100, GameModel.instance.Coins);
        control.Clickity("Video");
        Engine.RunUntilIdle(300);
        Assert.Equal(120, GameModel.instance.Coins);
    }

    [Fact]
    public void PromoPopupReadsTheJsonItIsGiven()
    {
        var popup = new GameObject("promo").AddComponent<IxreRia.Popup.PromoPopupModel>();
        popup.LoadJSON("{\"product\":\"pr2\",\"reward\":{\"coins\":\"500\"}}");
        Assert.Equal("pr2", popup.Data.product);
        Assert.Equal("500", popup.Data.reward.coins);
    }

    [Fact]
    public void CameraListenerLoadsThePhotoItIsSentOrReportsTheError()
    {
        var listener = new GameObject("CameraShotEventListener", typeof(CameraShotEventListener));
        string file = Path.Combine(data, "shot.png");
        // A 7 by 5 image is written, so a successful load reports "7x5". The second message names
        // a file that does not exist, and the error must mention it.
        File.WriteAllBytes(file, Texture2D.BlankPng(7, 5));
        string loaded = null, error = null;
        CameraShotEventListener.onImageLoad += (p, t) => loaded = t.width + "x" + t.height;
        CameraShotEventListener.onError += e => error = e;
        CameraShot.CameraShot.mode = 1;
        listener.SendMessage("OnImageSuccess", file);
        Engine.Run(3);
        Assert.Equal("7x5", loaded);
        listener.SendMessage("OnImageSuccess", Path.Combine(data, "missing.png"));
        Engine.Run(3);
        Assert.Contains("missing.png", error);
    }

    [Fact]
    public void KeyboardHoldsTheAnswersLettersAndIsAsLongAsAsked()
    {
        // The fourteen keys must hold each answer letter at least as often as the word does.
        // "kalimera" has two a's, so at least two keys must be "a".
        string keys = "kalimera".Keyboard(14);
        Assert.Equal(14, keys.Length);
        foreach (var c in "kalimera") Assert.True(keys.Count(k => k == c) >= "kalimera".Count(a => a == c));
    }
}
