/*
 * More tests in the same partial class that reuse Online, Click, Open and the shared server,
 * asserting mostly on the captured console log. They cover share intents and their analytics,
 * feedback-form validation and retry after a failed send, username uniqueness, a deep link to an
 * unknown level, and a skips gift gated by the time the game reads from a separate HttpListener
 * clock.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>Sharing, the feedback mails, the username popup, links to unknown levels and the Christmas freebie.</summary>
public partial class GameTests
{
    [Fact]
    public void SharesCarryTheLevelsLinksAndTextsAndEachIsRecorded()
    {
        var printed = Online();
        Click("HelpSMS");
        Click("ShareAppWhatsApp");
        Type("nero");
        Click("ShareAndWin10Facebook");
        string log = printed.ToString();
        // A shared link reaches the Android chooser as an ACTION_SEND text intent that carries the
        // game's URL.
        Assert.Contains("Android startActivity: action CHOOSER, INTENT [action ACTION_SEND, type text/*, EXTRA_TEXT http://game.example/", log);
        Assert.Contains("Analytics Ask For Help SMS", log);
        Assert.Contains("Share via WhatsApp: Four pictures, one word", log);
        Assert.Contains("Analytics Share App Whatsapp", log);
        Assert.Contains("Share via FB: http://game.example/ | http://game.example/", log);
        // Each share path must complete without an exception being printed.
        Assert.DoesNotContain("Exception", log);
    }

    [Fact]
    public void FeedbackFormsRefuseAnEmptyFieldAndSendEachMailInOneRun()
    {
        var printed = Online();
        Click("Suggestions");
        var form = Open<BadRateController>();
        form.Name.text = "Nikos";
        form.Email.text = "n@x.gr";
        Click("BadRateSubmit");
        // The empty suggestion field is marked by swapping its image to the form's red sprite, and
        // no mail is sent.
        Assert.Same(form.redImage, form.Suggestion.image.sprite);
        Assert.DoesNotContain("sent from n@x.gr", printed.ToString());
        form.Suggestion.text = "more levels";
        // A send that fails keeps the form open, with what was typed, to send again.
        Environment.SetEnvironmentVariable("IXRERIA_SERVER", null);
        Click("BadRateSubmit");
        // After the failed send, the Suggestions popup is still the open one.
        Assert.Equal("Suggestions", OpenPopup);
        Assert.Equal("No internet connection.", ToastController.instance.Message.text);
        // Points the game at the server again so the retried submit from the same form succeeds.
        Environment.SetEnvironmentVariable("IXRERIA_SERVER", server);
        Click("BadRateSubmit");
        Click("Problem");
        form = Open<BadRateController>();
        form.Name.text = "Eleni";
        form.Email.text = "e@x.gr";
        form.Suggestion.text = "it froze";
        Click("BadRateSubmit");
        Assert.Contains("sent from n@x.gr", printed.ToString());
        // Both mails, the retried one and the one from the Problem form, reach the server in the
        // same run.
        Assert.Contains("sent from e@x.gr", printed.ToString());
        Assert.DoesNotContain("Exception", printed.ToString());
    }

    [Fact]
    public void UsernamePopupRefusesAnEmptyOrTakenNameAndKeepsANewOne()
    {
        var printed = Online();
        using (var http = new HttpClient())
            http.PostAsync(server + "/player.example/social/usernameRegister", new StringContent("{\"userID\":\"other\",\"userName\":\"nikos\"}")).Wait();
        Click("profile");
        var popup = Open<UsernameViewController>();
        // The first OK is pressed with the field still empty.
        popup.ClickityOK();
        Engine.RunUntilIdle(300);
        popup.Username.text = "nikos";
        popup.ClickityOK();
        Engine.RunUntilIdle(300);
        Assert.Equal("UsernameCanvas", OpenPopup);
        // The empty name and the taken name each produce one toast, so two are expected.
        Assert.Equal(2, Regex.Matches(printed.ToString(), "Toast: This name is empty or taken").Count);
        popup.Username.text = "maria";
        popup.ClickityOK();
        Engine.RunUntilIdle(300);
        Assert.Equal("maria", Open<ProfileViewController>().Username.text);

        // The accepted name must survive a restart, so it was stored and not only shown.
        Restart();
        Assert.Equal("maria", ProfileData.UserName);
    }

    [Fact]
    public void ALinkToAnUnknownLevelIsReportedNotLoadedAndTheGameGoesOn()
    {
        var printed = Online();
        control.gameObject.SendMessage("OpenDeepLink", "https://gif.example/nope0000");
        Engine.RunUntilIdle(300);
        // The server's 404 for the unknown id is reported in the log instead of being thrown.
        Assert.Contains("Link to nope0000 did not load: 404", printed.ToString());
        // The deep-link callback fires with False, and play continues in the Playing state.
        Assert.Contains("DeepLinkLoadedDelgate False", printed.ToString());
        Assert.DoesNotContain("Exception", printed.ToString());
        Assert.Equal(GameStateEnum.Playing, control.GameState);
    }

    [Fact]
    public void ChristmasFreebyGivesItsSkipsOnceAndOnlyInsideItsWindow()
    {
        Online();
        // The start without the clock server gives the baseline of one skip.
        Assert.Equal(1, GameModel.instance.Skips);

        // A time server whose clock stands inside the window.
        var clock = new HttpListener();
        string url = "http://127.0.0.1:" + FreePort();
        clock.Prefixes.Add(url + "/");
        clock.Start();
        new Thread(() =>
        {
            while (clock.IsListening)
            {
                try
                {
                    var ctx = clock.GetContext();
                    // Only the time path answers, with a fixed number of seconds. Every other path
                    // gets a 404.
                    if (ctx.Request.Url.AbsolutePath == "/time.example/Time") ctx.Response.OutputStream.Write(Encoding.UTF8.GetBytes("1482700000"));
                    else ctx.Response.StatusCode = 404;
                    ctx.Response.Close();
                }
                catch (HttpListenerException) { }
            }
        }) { IsBackground = true }.Start();
        Engine.Reset();
        // The game is pointed at the clock listener instead of the shared server, so it reads its
        // time from there.
        Environment.SetEnvironmentVariable("IXRERIA_SERVER", url);
        Start();
        // The gift adds five skips to the single starting skip.
        Assert.Equal(6, GameModel.instance.Skips);
        Restart();
        // A restart inside the same window must not grant the skips a second time.
        Assert.Equal(6, GameModel.instance.Skips);
        clock.Stop();
    }
}
