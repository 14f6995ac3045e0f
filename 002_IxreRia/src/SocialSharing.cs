/*
 * Opens share screens for several social services and for e-mail, and builds Android share intents
 * directly. The composer methods are coroutines that wait one frame, set only the arguments that
 * are not null on a plugin composer, and pass it to the plugin's sharing view with the caller's
 * completion callback. The intent methods call Android classes through the Java bridge: they set
 * ACTION_SEND, fill extras and a MIME type, then start either a system chooser or an activity in
 * one named package. Callers must run the coroutines with StartCoroutine, because nothing happens
 * until they are iterated.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using VoxelBusters.NativePlugins;
using VoxelBusters.NativePlugins.Internal;

public class SocialSharing
{
    /// <summary>
    /// These extra keys and values go on the intent only in the "facebookMessenger" branch of
    /// ShareScreenshot.
    /// </summary>
    private string EXTRA_PROTOCOL_VERSION = "com.facebook.orca.extra.PROTOCOL_VERSION";
    private static int PROTOCOL_VERSION = 20150314;
    private static string EXTRA_APP_ID = "com.facebook.orca.extra.APPLICATION_ID";
    private static string APP_ID = "YOUR_FACEBOOK_APP_ID";
    public IEnumerator ShareOnFB(string text = null, string url = null, bool takeScreenShot = false, string image_path = null, Texture2D image = null, Sharing.SharingCompletion _onCompletion = null)
    {
        // This defers the work to the frame after StartCoroutine first runs the routine.
        yield return null;

        FBShareComposer _composer = new FBShareComposer();

        // Each field is set only when it is supplied, so a null argument leaves the composer's
        // default. Text, URL, an image from a file, a texture and a screenshot can all be
        // combined.
        if (text != null)
        {
            _composer.Text = text;
        }
        if (url != null)
        {
            _composer.URL = url;
        }
        if (image_path != null)
        {
            _composer.AttachImageAtPath(image_path);
        }
        if (image != null)
        {
            _composer.AttachImage(image);
        }
        if (takeScreenShot)
        {
            _composer.AttachScreenShot();
        }

        // The outcome reaches the caller only through _onCompletion, which may be null.
        NPBinding.Sharing.ShowView(_composer, _onCompletion);
    }

    public IEnumerator ShareOnTwitter(string text = null, bool takeScreenShot = false, string url = null, Texture2D image = null, string image_path = null, Sharing.SharingCompletion _onCompletion = null)
    {

        yield return null;

        TwitterShareComposer _composer = new TwitterShareComposer();

        if (text != null)
        {
            _composer.Text = text;
        }
        if (url != null)
        {
            _composer.URL = url;
        }
        if (image_path != null)
        {
            _composer.AttachImageAtPath(image_path);
        }
        if (image != null)
        {
            _composer.AttachImage(image);
        }
        if (takeScreenShot)
        {
            _composer.AttachScreenShot();
        }

        NPBinding.Sharing.ShowView(_composer, _onCompletion);
    }

    public IEnumerator ShareOnWhatsApp(string text = null, bool takeScreenShot = false, Texture2D image = null, string image_path = null, Sharing.SharingCompletion _onCompletion = null)
    {
        yield return null;

        WhatsAppShareComposer _composer = new WhatsAppShareComposer();

        if (text != null)
        {
            _composer.Text = text;
        }

        NPBinding.Sharing.ShowView(_composer, _onCompletion);
    }

    /// <summary>
    /// Subject and body are independent, so passing neither still opens a mail composer, with a
    /// screenshot attached when takeScreenShot is true.
    /// </summary>
    public IEnumerator ShareOnEMail(string subject = null, string body = null, bool takeScreenShot = false, Sharing.SharingCompletion _onCompletion = null)
    {
        yield return null;

        MailShareComposer _composer = new MailShareComposer();

        if (subject != null)
        {
            _composer.Subject = subject;
        }
        if (body != null)
        {
            _composer.Body = body;
        }
        if (takeScreenShot)
        {
            _composer.AttachScreenShot();
        }

        NPBinding.Sharing.ShowView(_composer, _onCompletion);
    }
    public IEnumerator ShareOnInstagram(string image_path, string text = null)
    {
        yield return null;
    }

    public IEnumerator ShareOnMms(string image_path, string text = null)
    {
        yield return null;
    }

    /// <summary>
    /// Starts a screenshot under a fixed file name and returns that name joined to the persistent
    /// data folder. Unity finishes the capture at the end of the frame, so the file may not exist
    /// yet when the path is returned.
    /// </summary>
    public string ScreenShotPath()
    {
        string ssPath = Path.Combine(Application.persistentDataPath, "Apensar.png");
        ScreenCapture.CaptureScreenshot("Apensar.png");
        return ssPath;
    }
    public IEnumerator ShareSheet(string text)
    {
        yield return null;

        //there is no easy way to test this on the editor
        if (!Application.isEditor)
        {
            // Builds a plain-text send intent with the text and a fixed subject, then wraps it in
            // a chooser titled "Share to" so the user picks the target app.
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            // The current Unity activity is the object that starts the intent.
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "Apensar");
            intentObject.Call<AndroidJavaObject>("setType", "text/plain");
            AndroidJavaClass jclass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject jchooser = jclass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share to");
            currentActivity.Call("startActivity", jchooser);
        }
    }

    /// <summary>
    /// Targets one package directly and puts the same text into that package's description extra
    /// and into the standard text extra.
    /// </summary>
    public void ShareOnPinterest(string text, string imageurl)
    {

        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

        intentObject.Call<AndroidJavaObject>("setPackage", "com.pinterest");
        intentObject.Call<AndroidJavaObject>("putExtra", "com.pinterest.EXTRA_DESCRIPTION", text);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);
        intentObject.Call<AndroidJavaObject>("setType", "text/*");

        AndroidJavaObject pm = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        // resolveActivity returns null when no installed app can handle the intent. In that case
        // the launch is skipped, because starting an unresolved intent would throw.
        if (intentObject.Call<AndroidJavaObject>("resolveActivity", pm) != null)
        {
            currentActivity.Call("startActivity", intentObject);
        }

    }

    /// <summary>
    /// Waits for the end of the frame, then sends text along one of two paths chosen by network.
    /// "facebookMessenger" gets a package-targeted intent with protocol and app extras. Any other
    /// value, including the default empty string, gets a chooser. Only text, plus a subject in the
    /// chooser path, is attached.
    /// </summary>
    public IEnumerator ShareScreenshot(string text, bool copyToClip = false, string network = "")
    {
        yield return new WaitForEndOfFrame();

        //there is no easy way to test this on the editor
        if (!Application.isEditor)
        {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

            if (network == "facebookMessenger")
            {
                // PROTOCOL_VERSION is passed as an int, so the extra is stored with an integer
                // type on the Java side.
                intentObject.Call<AndroidJavaObject>("putExtra", EXTRA_PROTOCOL_VERSION, PROTOCOL_VERSION);
                intentObject.Call<AndroidJavaObject>("putExtra", EXTRA_APP_ID, APP_ID);
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);

                intentObject.Call<AndroidJavaObject>("setType", "text/plain");
                intentObject.Call<AndroidJavaObject>("setPackage", "com.facebook.orca");
                AndroidJavaObject pm = currentActivity.Call<AndroidJavaObject>("getPackageManager");
                if (intentObject.Call<AndroidJavaObject>("resolveActivity", pm) != null)
                {
                    currentActivity.Call("startActivity", intentObject);
                }
            }
            else
            {
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "Apensar");
                intentObject.Call<AndroidJavaObject>("setType", "text/*");
                AndroidJavaClass jclass = new AndroidJavaClass("android.content.Intent");
                AndroidJavaObject jchooser = jclass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share to");
                currentActivity.Call("startActivity", jchooser);
            }
        }
    }
}
