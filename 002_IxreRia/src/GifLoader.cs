/*
 * Plays the four clips of a level in four AVPro MediaPlayers, either from the current level's
 * files in the persistent data folder or from the URLs of a deep-link level. Each player's event
 * handler forwards to OnVideoEvent with its slot index. That method crops the display to a centred
 * square on the first frame and counts loaded clips. Enabling the component runs Init, which reports
 * success or failure through InitCallback. A deep link is reopened after 3 seconds and given up
 * after another 10, while a level not yet on the device triggers a refetch, a loader popup and a
 * 3-second wait.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MiniJSONV;
using RenderHeads.Media.AVProVideo;

public class GifLoader : MonoBehaviour
{
    public List<MediaPlayer> MediaPlayers;
    public List<DisplayUGUI> Displays;
    /// <summary>
    /// Holds one flag per slot, set when that player's first frame is ready. The list is fixed at
    /// four entries to match the players and displays, and each deep link starts it cleared.
    /// </summary>
    List<bool> playing = new List<bool>(){false, false, false, false};

    GifInfo gif;

    public GifInfo Gif
    {
        get
        {
            return gif;
        }
        set
        {
            gif = value;

            // Every assignment looks up the top bar again through the main camera's GameControl
            // and shows the level's author.
            topBar = Camera.main.GetComponent<GameControl>().topBarControl;

            if(topBar != null && gif != null)
            {
                topBar.SetAuthor(gif.Author);
            }
        }
    }

    TopBarControl topBar;

    public Action<bool, bool> InitCallback;

    public void OnVideoEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode, int index)
    {
        switch(et)
        {
            case MediaPlayerEvent.EventType.FirstFrameReady:
                playing[index] = true;

                float ratio = 1;
                // When either dimension is zero, the ratio stays 1 and the full frame is shown.
                if (mp.Info.GetVideoHeight() == 0 || mp.Info.GetVideoWidth() == 0f)
                {
                    ratio = 1;
                }
                else if (mp.Info.GetVideoWidth() >= mp.Info.GetVideoHeight())
                {
                    // For a landscape video the ratio is height over width, so the uv rect keeps a
                    // centred band as wide as the video is tall. For example, 640x360 gives
                    // 0.5625, with x starting at 0.21875. For a portrait video the ratio is width
                    // over height and keeps a centred band on the vertical axis.
                    ratio = (float)mp.Info.GetVideoHeight() / mp.Info.GetVideoWidth();
                }
                else
                {
                    ratio = (float)mp.Info.GetVideoWidth() / mp.Info.GetVideoHeight();
                }

                Displays[index].uvRect = mp.Info.GetVideoWidth() >= mp.Info.GetVideoHeight()
                    ? new Rect((1 - ratio) / 2, 0, ratio, 1) : new Rect(0, (1 - ratio) / 2, 1, ratio);

                // Counts first-frame events from all four players. Each deep link starts the count
                // at 0, so the test below matches the fourth such event of that link.
                numLoaded++;

                if(numLoaded == 4)
                {
                    if(InitCallback != null)
                    {
                        // Success is reported here only on the deep-link path; the file path
                        // reports it in LoadFromModel. Clearing ActiveDeepLink afterwards stops a
                        // later event from reporting again.
                        if (GameModel.instance.ActiveDeepLink != null)
                        {
                            InitCallback(true, true);
                            GameModel.instance.ActiveDeepLink = null;
                        }
                    }
                }
                break;
        }
    }

    public void OnVideoEvent1(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
    {
        OnVideoEvent(mp, et, errorCode, 0);
    }

    public void OnVideoEvent2(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
    {
        OnVideoEvent(mp, et, errorCode, 1);
    }

    public void OnVideoEvent3(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
    {
        OnVideoEvent(mp, et, errorCode, 2);
    }

    public void OnVideoEvent4(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
    {
        OnVideoEvent(mp, et, errorCode, 3);
    }

    int numLoaded;

    /// <summary>
    /// Opens the saved files if the current level is already loaded; otherwise it waits for the
    /// model's next loaded notification and calls itself again.
    /// </summary>
    public void Preload()
    {
        if(GifLoaderModel.Instance.CurrentLevelLoaded.IsLoaded)
        {
            Gif = GifLoaderModel.Instance.CurrentLevelLoaded.GifLevel;

            for(int i = 0; i < GifLoaderModel.Instance.CurrentLevelLoaded.FileNames.Count; i++)
            {
                MediaPlayers[i].OpenVideoFromFile(MediaPlayer.FileLocation.RelativeToPeristentDataFolder, GifLoaderModel.Instance.CurrentLevelLoaded.FileNames[i], true);
            }

        }
        else
        {
            // Removing the handler before adding it means repeated calls do not register it twice.
            GifLoaderModel.Instance.PlayableLoadedDelegate -= PreloadFromDelegate;
            GifLoaderModel.Instance.PlayableLoadedDelegate += PreloadFromDelegate;
        }
    }

    void PreloadFromDelegate(LoadedGifLevel gif)
    {
        Preload();
    }

    public void Init()
    {
        if(GameModel.instance.ActiveDeepLink != null)
        {
            // A pending deep link takes priority over the saved level, and its URLs are streamed
            // directly.
            Gif = GameModel.instance.ActiveDeepLink;
            numLoaded = 0;
            playing = new List<bool>(){false, false, false, false};
            StartCoroutine(tryAgain(Gif));
        }
        else
        {
            LoadFromModel();
        }
    }

    void LoadFromModel()
    {
        if (WaitForGif != null)
        {
            StopCoroutine(WaitForGif);
            WaitForGif = null;
        }

        if (GifLoaderModel.Instance.CurrentLevelLoaded.IsLoaded)
        {
            Gif = GifLoaderModel.Instance.CurrentLevelLoaded.GifLevel;
            for (int i = 0; i < GifLoaderModel.Instance.CurrentLevelLoaded.FileNames.Count; i++)
            {
                // Players already holding this file are skipped, so re-enabling the component does
                // not reopen their clips.
                if(MediaPlayers[i].m_VideoPath != GifLoaderModel.Instance.CurrentLevelLoaded.FileNames[i])
                {
                    MediaPlayers[i].OpenVideoFromFile(MediaPlayer.FileLocation.RelativeToPeristentDataFolder, GifLoaderModel.Instance.CurrentLevelLoaded.FileNames[i], true);
                }

            }
            // Success is reported right after the files are opened, before any first frame is
            // ready.
            if(InitCallback != null)
            {
                InitCallback(true, true);
            }
        }
        else
        {
            // The handler is subscribed before the refetch is requested so that a notification is
            // caught whenever it comes. If the notification fires, LoadFromModel stops the
            // 3-second wait started below.
            GameModel.instance.gameControl.openPopup("Loader");
            GifLoaderModel.Instance.PlayableLoadedDelegate -= LoadFromModelFromDelegate;
            GifLoaderModel.Instance.PlayableLoadedDelegate += LoadFromModelFromDelegate;
            GifLoaderModel.Instance.RequestRefetch();
            WaitForGif = StartCoroutine(WaitForGifEnum());
        }
    }

    void LoadFromModelFromDelegate(LoadedGifLevel gif)
    {
        // The handler unsubscribes first because LoadFromModel subscribes again if the level is
        // still not loaded.
        GifLoaderModel.Instance.PlayableLoadedDelegate -= LoadFromModelFromDelegate;
        LoadFromModel();
    }

    void OnDisable()
    {
        // Stopping the wait here keeps its failure callback and toast from running while the
        // object is disabled, and the model's news no longer reaches it; enabling runs Init again.
        if (WaitForGif != null)
        {
            StopCoroutine(WaitForGif);
            WaitForGif = null;
        }
        if (GifLoaderModel.Instance != null)
        {
            GifLoaderModel.Instance.PlayableLoadedDelegate -= LoadFromModelFromDelegate;
        }
    }

    Coroutine WaitForGif;

    IEnumerator WaitForGifEnum()
    {
        // Gives the refetch three seconds. If the level has arrived by then, it is loaded;
        // otherwise the handler added by LoadFromModel is removed, failure is reported and the
        // no_internet toast is shown.
        yield return new WaitForSeconds(3);


        if (GifLoaderModel.Instance.CurrentLevelLoaded.IsLoaded)
        {
            LoadFromModel();
        }
        else
        {
            GifLoaderModel.Instance.PlayableLoadedDelegate -= LoadFromModelFromDelegate;
            if (InitCallback != null)
            {
                InitCallback(false, false);
            }
            ToastController.instance.Pop("no_internet");
        }
    }

    IEnumerator tryAgain(GifInfo res)
    {
        // Opens every URL, then after 3 seconds reopens any clip whose first frame has not arrived
        // yet.
        for (int i = 0; i < res.GifURLS.Count; i++)
        {
            MediaPlayers[i].OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, res.GifURLS[i], true);
        }

        yield return new WaitForSeconds(3);

        for (int i = 0; i < res.GifURLS.Count; i++)
        {
            if (!playing[i])
            {
                MediaPlayers[i].OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, res.GifURLS[i], true);
            }
        }

        // After 10 more seconds, the first clip still not playing clears the deep link and invokes
        // the failure callback, once for the link.
        yield return new WaitForSeconds(10);

        for (int i = 0; i < res.GifURLS.Count; i++)
        {
            if (!playing[i])
            {
                GameModel.instance.ActiveDeepLink = null;
                if(InitCallback != null)
                {
                    InitCallback(false, false);
                }
                break;
            }
        }
    }

    void OnEnable()
    {
        Init();
    }
}
