/*
 * Tests the game's server-backed jobs against one server per test process. The static initializer
 * loads the IxreRiaServer assembly, runs its entry point on a background thread with a free
 * loopback port, and polls until it answers. Online resets the engine, points the game at that
 * server through IXRERIA_SERVER, sends Console output to a StringWriter and starts the game again,
 * so tests can assert on printed lines. Click and Open drive the UI, and the tests then read
 * shared model singletons and what was printed.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The jobs that go through the game-server stand-in, run in this process on a free port.</summary>
public partial class GameTests
{
    /// <summary>
    /// Holds the Console.Out present when the class is first initialized, which is before any
    /// Online call redirects it.
    /// </summary>
    static readonly TextWriter console = Console.Out;
    static readonly string server = StartServer();

    /// <summary>
    /// Binding to port 0 lets the OS pick an unused port, which is read back and released so the
    /// server can bind it.
    /// </summary>
    static int FreePort()
    {
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    static string StartServer()
    {
        int port = FreePort();
        // The server's entry point is called with a single argument, the port number as a string.
        var main = System.Reflection.Assembly.Load("IxreRiaServer").EntryPoint;
        // Runs on a background thread because the server's main does not return, and a background
        // thread does not keep the test process alive.
        new Thread(() => main.Invoke(null, new object[] { new[] { port.ToString() } })) { IsBackground = true }.Start();
        string url = "http://127.0.0.1:" + port;
        using var http = new HttpClient();
        // Polls up to 100 times with a 50 ms sleep, about five seconds. The URL is returned even
        // if the server never answered.
        for (int i = 0; i < 100; i++)
        {
            // Wait wraps a failed request in an AggregateException, so only that type is caught
            // while the server is still starting.
            try { http.GetStringAsync(url + "/time.example/Time").Wait(); break; } catch (AggregateException) { Thread.Sleep(50); }
        }
        return url;
    }

    /// <summary>Starts the game again pointed at the server; what it prints is kept.</summary>
    StringWriter Online()
    {
        // Clears the engine's state so the new Start does not build on the previous game's
        // objects.
        Engine.Reset();
        Environment.SetEnvironmentVariable("IXRERIA_SERVER", server);
        var printed = new StringWriter();
        Console.SetOut(printed);
        Start();
        return printed;
    }

    /// <summary>
    /// Clicks the named control, then runs the engine until it is idle so the click's follow-up
    /// work has finished before the test asserts.
    /// </summary>
    void Click(string name)
    {
        control.Clickity(name);
        Engine.RunUntilIdle(300);
    }

    /// <summary>
    /// Last picks the most recently shown component of that type, normally the popup just opened.
    /// </summary>
    T Open<T>() where T : Component => Program.Shown<T>().Last();

    [Fact]
    public void LinkedGifLevelIsPlayedThenItsHelperIsToldAndItsLikeIsCounted()
    {
        var printed = Online();
        control.gameObject.SendMessage("OpenDeepLink", "https://gif.example/gata0001?help=USER000009");
        Engine.RunUntilIdle(300);
        // A level type of 7 is what the linked gif level loads as.
        Assert.Equal(7, GameModel.instance.gameInfo.levelType);
        Type("gata");
        Assert.Equal(GameStateEnum.Won, control.GameState);
        Assert.Contains("sent to USER000009", printed.ToString());
        Click("fun_level");
        Assert.Contains("likes for gata0001", printed.ToString());

        // A second link after the first one was played is played too.
        control.gameObject.SendMessage("OpenDeepLink", "https://gif.example/gata0001");
        Engine.RunUntilIdle(300);
        Assert.Equal(GameStateEnum.Playing, control.GameState);
        Assert.Equal("gata0001", GameModel.instance.gameInfo.DeepLinkID);

        // A boring rating is sent as a dislike.
        int Likes() { using var http = new HttpClient(); return int.Parse(System.Text.Json.JsonDocument.Parse(http.PostAsync(server + "/gif.levels-server.example/", new StringContent("{\"id\":\"gata0001\"}")).Result.Content.ReadAsStringAsync().Result).RootElement.GetProperty("Like").ToString()); }
        int likes = Likes();
        Type("gata");
        Click("boring_level");
        // A boring rating lowers the server's count by exactly one.
        Assert.Equal(likes - 1, Likes());

        // The played level is still known after a restart, so its like is sent.
        printed = Online();
        SocialModel.instance.LikeLevel("gata0001");
        Engine.RunUntilIdle(300);
        Assert.Contains("likes for gata0001", printed.ToString());
    }

    [Fact]
    public void GifPlayFetchesALevelAndItsClips()
    {
        // Offline, clips that fail to download make no level: gif_play goes home and says so.
        Click("BackFromGameplay");
        Click("gif_play");
        // Neither level download succeeded, so the current level slot stays unloaded.
        Assert.False(GifLoaderModel.Instance.CurrentLevelLoaded.IsLoaded);
        Assert.Equal(GameStateEnum.HomeScreen, control.GameState);
        Assert.Equal("No internet connection.", ToastController.instance.Message.text);

        Online();
        Click("BackFromGameplay");
        Click("gif_play");
        Assert.Equal(GameStateEnum.Playing, control.GameState);
        Assert.Equal(7, GameModel.instance.gameInfo.levelType);
        // The fetched level may land in the current slot or the preloaded next slot, so either one
        // is accepted.
        Assert.True(GifLoaderModel.Instance.NextLevelLoaded.LevelID == "gata0001" || GifLoaderModel.Instance.CurrentLevelLoaded.LevelID == "gata0001");
    }

    [Fact]
    public void PromoFeedFillsTheSliderAndItsGiftBoxGrantsAPrize()
    {
        Online();
        Click("BackFromGameplay");
        var items = IxreRia.Promo.PromotedModel.instance.SliderItems;
        // Index of the gift item in the slider, which is later used to press the matching slider
        // button.
        int gift = items.FindIndex(i => i.ItemID == "welcome_gift");
        Assert.True(gift >= 0);
        // The starter banner is listed once, a popup is not a banner and an unknown trigger is left out.
        Assert.Single(items, i => i.ItemID == "STARTER1");
        Assert.Equal("vip_popup", IxreRia.Promo.PromotedModel.instance.PopupItems.Single().ItemID);
        Assert.DoesNotContain(items, i => i.ItemID == "vip_popup" || i.ItemID == "survey");
        // Assumes the slider's item buttons are shown in the same order as SliderItems, so the
        // gift's index picks its button.
        Program.Shown<Button>().Where(b => b.gameObject.name == "ItemPrefab(Clone)").ElementAt(gift).Press();
        // The new box is kept before its fetch ends, so a closed app fetches it again.
        Assert.NotEqual("", PlayerPrefs.GetString("GiftBoxControllerActiveGiftBoxesID"));
        Engine.RunUntilIdle(300);
        // The gift box grants one of two prizes, 150 coins or 3 skips, and either one passes.
        Assert.True(GameModel.instance.Coins == 150 || GameModel.instance.Skips == 3);
    }

    [Fact]
    public void RegistrationAndBadRatingMailAreAnsweredFromWhatWasSent()
    {
        var printed = Online();
        Click("NotificationPopup");
        Open<NotificationsPopupVC>().ClickityYes();
        Engine.RunUntilIdle(300);
        // Enabling notifications in the popup sends a registration that the server logs with the
        // player's id.
        Assert.Contains("registered " + ProfileData.UserID, printed.ToString());
        Click("BadRating");
        var form = Open<BadRateController>();
        form.Name.text = "Maria";
        form.Email.text = "m@x.gr";
        form.Suggestion.text = "more levels";
        Click("BadRateSubmit");
        Assert.Contains("sent from m@x.gr", printed.ToString());
    }

    [Fact]
    public void ProfileListsTheLevelsThePlayerMadeAndTheServerKeepsThem()
    {
        var printed = Online();
        ProfileData.UserName = "maria";
        SocialModel.instance.NewFactoryLevel("gata0001", "gata");
        Engine.RunUntilIdle(300);
        // The server logs how many factory levels it stored for the user. One level was made, so
        // it prints 1.
        Assert.Contains("saved 1 levels for " + ProfileData.UserID, printed.ToString());
        Click("profile");
        // The profile shows exactly one text entry, the id of the level the player made.
        Assert.Equal("gata0001", Open<FeatureCollectionView>().Content.GetComponentsInChildren<Text>().Single().text);
    }
}
