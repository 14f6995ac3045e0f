// Stand-ins for the third-party SDKs the game calls, each only as far as the game's code uses it:
// SmartLocalization (texts from a key=text file that ships with the game), MiniJSONV (handed on to System.Text.Json),
// Facebook.Unity (sign-in stand-in: a local user), VoxelBusters NPBinding (sharing and game services print what
// would be shared), GoogleMobileAds (ads complete at once), Signalphire AndroidBuddy (permissions granted),
// RenderHeads AVProVideo (a video player that holds its path and fires its events).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace SmartLocalization
{
    /// <summary>Reads Resources/Localization/{language}.txt, one "key=text" a line; an unknown key gives the key.</summary>
    public class LanguageManager
    {
        static LanguageManager instance;
        public static LanguageManager Instance => instance ??= new LanguageManager();
        public static bool HasInstance => instance != null;
        public delegate void ChangeLanguageEventHandler(LanguageManager manager);
        public event ChangeLanguageEventHandler OnChangeLanguage;
        readonly Dictionary<string, string> texts = new Dictionary<string, string>();
        public string CurrentLanguage { get; private set; }
        LanguageManager() { ChangeLanguage("el"); }
        public void ChangeLanguage(string language)
        {
            CurrentLanguage = language;
            texts.Clear();
            var file = Path.Combine(Resources.Root, "Localization", language + ".txt");
            if (File.Exists(file))
                foreach (var line in File.ReadAllLines(file))
                {
                    int i = line.IndexOf('=');
                    if (i > 0) texts[line.Substring(0, i).Trim()] = line.Substring(i + 1).Replace("\\n", "\n");
                }
            OnChangeLanguage?.Invoke(this);
        }
        public string GetTextValue(string key) => key != null && texts.TryGetValue(key, out var v) ? v : key;
        public bool HasKey(string key) => key != null && texts.ContainsKey(key);
    }
}

namespace MiniJSONV
{
    /// <summary>JSON as Dictionary&lt;string,object&gt; / List&lt;object&gt; / long / double / string / bool, through System.Text.Json.</summary>
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (string.IsNullOrEmpty(json)) return null;
            try { using var doc = JsonDocument.Parse(json); return Convert(doc.RootElement); }
            catch (JsonException) { return null; }
        }
        static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: var d = new Dictionary<string, object>(); foreach (var p in e.EnumerateObject()) d[p.Name] = Convert(p.Value); return d;
                case JsonValueKind.Array: return e.EnumerateArray().Select(Convert).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out var l) ? l : (object)e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
        public static string Serialize(object o) => JsonSerializer.Serialize(Plain(o));
        static object Plain(object o)
        {
            switch (o)
            {
                case null: return null;
                case string s: return s;
                case IDictionary d: var r = new Dictionary<string, object>(); foreach (DictionaryEntry p in d) r[p.Key.ToString()] = Plain(p.Value); return r;
                case IEnumerable l: return l.Cast<object>().Select(Plain).ToList();
                default: return o;
            }
        }
    }
}

namespace Facebook.Unity
{
    /// <summary>Sign-in stand-in: no Facebook here; the local user is not logged in and a shared link is printed.</summary>
    public static class FB
    {
        /// <summary>
        /// This is never set in this stub, so it stays false, unlike Facebook's SDK, where it turns
        /// true after a login.
        /// </summary>
        public static bool IsLoggedIn { get; private set; }
        public static void ShareLink(Uri link, string title = "", string description = "", Uri photo = null, object callback = null) =>
            Debug.Log("FB share: " + link + " | " + title + " | " + description);
    }
}



namespace VoxelBusters.NativePlugins
{
    public enum eShareResult { CLOSED, SHARED }
    public class ShareComposer
    {
        public string Text, URL, Body, Subject;
        public string[] ToRecipients, CCRecipients, BCCRecipients;
        public bool IsHTMLBody;
        internal readonly List<string> attachments = new List<string>();
        public void AttachImageAtPath(string p) => attachments.Add(p);
        public void AttachImage(Texture2D t) => attachments.Add("image " + t?.width + "x" + t?.height);
        public void AttachScreenShot() => attachments.Add("screenshot");
        public override string ToString() => string.Join(" | ", new[] { Subject, Text, Body, URL }.Where(s => s != null).Concat(attachments)) +
            (ToRecipients == null ? "" : " to " + string.Join(",", ToRecipients));
    }
    public class FBShareComposer : ShareComposer { }
    public class TwitterShareComposer : ShareComposer { }
    public class WhatsAppShareComposer : ShareComposer { }
    public class MailShareComposer : ShareComposer { }
    public class MessageShareComposer : ShareComposer { }

    /// <summary>Prints what would be shared and reports it shared.</summary>
    public class Sharing
    {
        public delegate void SharingCompletion(eShareResult result);
        public void ShowView(ShareComposer c, SharingCompletion done)
        {
            Debug.Log("Share via " + c.GetType().Name.Replace("ShareComposer", "") + ": " + c);
            // Completion is always SHARED here, while the real sharing view reports what the user
            // did, including CLOSED.
            done?.Invoke(eShareResult.SHARED);
        }
        public bool IsTwitterShareServiceAvailable() => true;
        public bool IsFBShareServiceAvailable() => true;
    }
    /// <summary>A local player that signs in and out at once.</summary>
    public class LocalUser
    {
        public bool IsAuthenticated { get; private set; }
        public void Authenticate(Action<bool, string> done) { IsAuthenticated = true; done(true, null); }
        public void SignOut(Action<bool, string> done) { IsAuthenticated = false; done(true, null); }
        public override string ToString() => "LocalUser(" + Environment.UserName + ")";
    }
    public class GameServices
    {
        public LocalUser LocalUser { get; } = new LocalUser();
        public bool IsAvailable() => true;
        public void ShowAchievementsUI(Action<string> closed) { Debug.Log("Achievements shown"); closed(null); }
    }
    public static class NPBinding
    {
        public static Sharing Sharing { get; } = new Sharing();
        public static GameServices GameServices { get; } = new GameServices();
    }
}

namespace GoogleMobileAds.Api
{
    public class Reward : EventArgs { public string Type = "coins"; public double Amount = 1; }
    public class AdRequest { public class Builder { public AdRequest Build() => new AdRequest(); } }
    /// <summary>
    /// This returns the asset key itself, while the real native ad returns that asset's text.
    /// </summary>
    public class CustomNativeTemplateAd { public string GetText(string key) => key; }
    public enum AdPosition { Top, Bottom }
    public class AdSize { public static readonly AdSize Banner = new AdSize(); }
    /// <summary>A banner that only records whether it shows.</summary>
    public class BannerView
    {
        public bool Showing { get; private set; }
        public BannerView(string unit, AdSize size, AdPosition pos) { }
        public void LoadAd(AdRequest r) { }
        public void Show() { Showing = true; Debug.Log("Banner shown"); }
        public void Hide() { Showing = false; Debug.Log("Banner hidden"); }
        public void Destroy() => Showing = false;
    }
    /// <summary>A rewarded video that loads at once and, when shown, completes at once.</summary>
    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed, OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        bool loaded;
        /// <summary>
        /// Here loading succeeds at once and fires OnAdLoaded before returning; the Google Mobile
        /// Ads SDK loads over the network later and can fail.
        /// </summary>
        public void LoadAd(AdRequest r, string unit) { loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); }
        public bool IsLoaded() => loaded;
        /// <summary>
        /// The stub fires started, rewarded and closed in one call with a fixed Reward, while the
        /// real ad plays a video and rewards only once the user has watched it.
        /// </summary>
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("Rewarded video watched");
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}


namespace Signalphire.AndroidBuddyUtils
{
    public enum StatusResponse { PERMISSION_RESPONSE_GRANTED, PERMISSION_RESPONSE_CAN_REQUEST, PERMISSION_RESPONSE_NEVER_ASK_AGAIN }
}
namespace Signalphire.AndroidBuddyPermissions
{
    using Signalphire.AndroidBuddyUtils;
    public class AndroidPermissionRequestResult
    {
        public string Permission; public bool Granted, NeverAskAgain;
        public override string ToString() => Permission + (Granted ? " granted" : " denied");
    }
    /// <summary>Every permission is granted.</summary>
    public class AndroidBuddy
    {
        public static AndroidBuddy Instance { get; } = new AndroidBuddy();
        public static event Action<List<AndroidPermissionRequestResult>> OnAndroidPermissionCallback;
        /// <summary>
        /// Always granted here, whatever the permission, while the real AndroidBuddy asks Android
        /// for that permission's current status.
        /// </summary>
        public StatusResponse GetAndroidPermissionStatus(string permission) => StatusResponse.PERMISSION_RESPONSE_GRANTED;
        public void RequestAndroidPermissions(string[] permissions) =>
            OnAndroidPermissionCallback?.Invoke(permissions.Select(p => new AndroidPermissionRequestResult { Permission = p, Granted = true }).ToList());
        public void GotoAppSettings() => Debug.Log("App settings opened");
    }
}

namespace RenderHeads.Media.AVProVideo
{
    public enum ErrorCode { None, LoadFailed, DecodeFailed }
    public class MediaPlayerEvent : UnityEngine.Events.UnityEvent3<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
    {
        public enum EventType { MetaDataReady, ReadyToPlay, Started, FirstFrameReady, FinishedPlaying, Error }
    }
    public class MediaInfo { internal int w, h; public int GetVideoWidth() => w; public int GetVideoHeight() => h; }
    /// <summary>Holds the opened path; reads a local file's picture size and fires FirstFrameReady, or Error when it is missing.</summary>
    public class MediaPlayer : MonoBehaviour
    {
        public enum FileLocation { AbsolutePathOrURL, RelativeToProjectFolder, RelativeToStreamingAssetsFolder, RelativeToDataFolder, RelativeToPeristentDataFolder }
        public string m_VideoPath;
        public FileLocation m_VideoLocation;
        public MediaPlayerEvent Events { get; } = new MediaPlayerEvent();
        public MediaInfo Info { get; } = new MediaInfo();
        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            m_VideoLocation = location; m_VideoPath = path;
            string file = location == FileLocation.RelativeToPeristentDataFolder ? Path.Combine(Application.persistentDataPath, path ?? "") : path;
            bool url = path != null && path.Contains("://");
            var size = !url && File.Exists(file) ? Texture2D.ImageSize(File.ReadAllBytes(file)) : null;
            Info.w = size?.Item1 ?? 0; Info.h = size?.Item2 ?? 0;
            bool ok = url || size != null;
            // The event fires synchronously inside this call, and a URL counts as success without
            // being loaded, whereas AVPro Video opens media asynchronously and raises its events
            // later.
            Events.Invoke(this, ok ? MediaPlayerEvent.EventType.FirstFrameReady : MediaPlayerEvent.EventType.Error, ok ? ErrorCode.None : ErrorCode.LoadFailed);
            return ok;
        }
        public void CloseVideo() => m_VideoPath = null;
    }
    public class DisplayUGUI : UnityEngine.UI.MaskableGraphic { public MediaPlayer _mediaPlayer; public Rect uvRect = new Rect(0, 0, 1, 1); }
}

namespace UnityEngine.Events
{
    public class UnityEvent3<A, B, C>
    {
        readonly List<Action<A, B, C>> listeners = new List<Action<A, B, C>>();
        public void AddListener(Action<A, B, C> a) => listeners.Add(a);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(A a, B b, C c) { foreach (var l in listeners.ToArray()) l(a, b, c); }
    }
}

namespace UnityEngine
{
    /// <summary>No remote settings service: every key gives its default.</summary>
    public static class RemoteSettings
    {
        /// <summary>
        /// Every key gives the caller's default in this stub, whereas Unity's RemoteSettings
        /// returns the fetched remote value when the key is present.
        /// </summary>
        public static bool GetBool(string key, bool d = false) => d;
        public static int GetInt(string key, int d = 0) => d;
        public static string GetString(string key, string d = "") => d;
    }
}

namespace VoxelBusters.Utility { internal static class NamespaceMarker { } }
namespace VoxelBusters.NativePlugins.Internal { internal static class NamespaceMarker { } }
namespace Signalphire { internal static class NamespaceMarker { } }

namespace VoxelBusters.Utility
{
    public static class StringExtensions { public static string GetPrintableString(this string s) => s ?? "null"; }
}

namespace Facebook.Unity
{
    public static class LoginResult { public const string UserIdKey = "user_id"; }
}

namespace UTNotifications
{
    /// <summary>Local notifications stand-in: a scheduled notification is printed.</summary>
    public class Manager
    {
        public static Manager Instance { get; } = new Manager();
        /// <summary>
        /// The arguments are ignored and it always reports success.
        /// </summary>
        public bool Initialize(bool willHandleReceived, int startId = 0, bool incrementalId = false) => true;
        public void ScheduleNotification(int seconds, string title, string text, int id, IDictionary<string, string> data = null, string profile = null, int badge = -1) =>
            Debug.Log("Notification in " + seconds + "s: " + title + " " + text);
    }
}

/// <summary>Device locale stand-in: this machine's culture.</summary>
public static class PreciseLocale
{
    static System.Globalization.CultureInfo C => System.Globalization.CultureInfo.CurrentCulture;
    static System.Globalization.RegionInfo R => C.Name == "" ? new System.Globalization.RegionInfo("GR") : new System.Globalization.RegionInfo(C.Name);
    public static string GetRegion() => R.TwoLetterISORegionName;
    public static string GetLanguage() => C.TwoLetterISOLanguageName;
    public static string GetLanguageID() => C.Name;
    public static string GetCurrencyCode() => R.ISOCurrencySymbol;
    public static string GetCurrencySymbol() => R.CurrencySymbol;
}
