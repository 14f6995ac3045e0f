/*
 * Adds pack tests to GameTests. Win types each word and clicks Next. OpenPopup names the topmost
 * popup without its "(Clone)" suffix. DownloadedEl3 copies el_3.json from the test output's
 * data/packs.example folder into the save's Packages folder, so the pack counts as on the device.
 * The tests cover the daily level, buying and opening packs from the list, downloading a missing
 * pack, and the end of the last pack.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The daily level, the pack list, packs downloaded from the packs server and the end of the last pack.</summary>
public partial class GameTests
{
    void Win(params string[] words)
    {
        foreach (var word in words) { Type(word); Click("Next"); }
    }

    string OpenPopup => control.popupStack.Last().name.Replace("(Clone)", "");

    /// <summary>Puts the pack el_3 on the device as a download would.</summary>
    void DownloadedEl3()
    {
        Directory.CreateDirectory(Path.Combine(data, "Packages"));
        File.Copy(Path.Combine(AppContext.BaseDirectory, "data", "packs.example", "el_3.json"), Path.Combine(data, "Packages", "el_3.json"));
    }

    [Fact]
    public void DailyPaysItsOwnCoinsOnceAndLeavesThePackWhereItWas()
    {
        Click("BackFromGameplay");
        Click("DailyLevel");
        Type("thalassa");
        // The daily level pays 20, taking 100 coins to 120, and is then cleared. After Next the
        // first pack resumes at its current word.
        Assert.Equal(120, GameModel.instance.Coins);
        Assert.Null(GameModel.instance.DailyLevel);
        Click("Next");
        Assert.Equal("nero", GameModel.instance.gameInfo.Word);

        Restart();
        Assert.Null(GameModel.instance.DailyLevel);
    }

    [Fact]
    public void PackListBuysALockedPackWhenCoinsSufficeAndPlaysAnUnlockedOne()
    {
        DownloadedEl3();
        var packs = control.GetComponent<PackageManager>();
        packs.LoadPackages();
        Button Cell(string name) => Program.Shown<PackageCell>().Single(c => c.Title[0].text == name).GetComponent<Button>();
        Assert.Equal(3, Program.Shown<PackageCell>().Count());
        Assert.False(Cell("Ζώα").interactable);
        Cell("Πόλεις").Press();
        Engine.RunUntilIdle(300);
        Assert.Equal("StoreCanvasPrefab", OpenPopup);
        Assert.DoesNotContain("el_3", GameModel.instance.userInfo.unlockedPackages);

        // With 400 coins the locked pack is bought at 300, leaving 100. With the starting 100
        // coins it opened the store instead.
        GameModel.instance.Coins = 400;
        Cell("Πόλεις").Press();
        Assert.Equal(100, GameModel.instance.Coins);
        Assert.Equal(new[] { 0, 1 }, GameModel.instance.userInfo.Levels["el_3"]);

        // Winning the three words of the first pack completes it, so its cell is disabled after
        // the reload.
        Win("nero", "ilios", "kalimera");
        packs.LoadPackages();
        Assert.False(Cell("Πρώτα βήματα").enabled);
        Cell("Πόλεις").Press();
        Engine.RunUntilIdle(300);
        Assert.Equal(GameStateEnum.Playing, control.GameState);
        Assert.Equal("athina", GameModel.instance.gameInfo.Word);
    }

    [Fact]
    public void APackNotOnTheDeviceIsOfferedForDownloadAndPlaysOnceFetched()
    {
        Win("nero", "ilios", "kalimera", "gata", "skylos");
        Assert.Equal("DownloadCanvas", OpenPopup);
        Click("StartDownload");
        Assert.Equal(GameStateEnum.HomeScreen, control.GameState);
        // IXRERIA_SERVER is unset at this point, so the download's request ends in error without
        // leaving the process and a toast reports the failure. Once the server is set, the same
        // button fetches the pack.
        Assert.Equal("The pack could not be downloaded.", ToastController.instance.Message.text);

        Environment.SetEnvironmentVariable("IXRERIA_SERVER", server);
        Click("Play");
        Assert.Equal("DownloadCanvas", OpenPopup);
        Click("StartDownload");
        Assert.Equal(GameStateEnum.Playing, control.GameState);
        Assert.Equal("athina", GameModel.instance.gameInfo.Word);
    }

    [Fact]
    public void NextAfterTheLastLevelOfTheLastPackOpensCompletedLevels()
    {
        DownloadedEl3();
        // With el_3 on the device, these wins run through its last word, so no level is left to
        // play.
        Win("nero", "ilios", "kalimera", "gata", "skylos", "athina", "patra");
        Assert.Equal("CompletedLevels", OpenPopup);
        Assert.False(GameModel.instance.HasMoreLevels);
    }
}
