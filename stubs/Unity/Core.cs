// Stand-in for the Unity engine core (UnityEngine): transforms, math, time, input, prefs, resources and plain asset types.
// Unity itself is not rebuilt; these hold plain data so the game's scripts run in a .NET process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable<Transform>
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;
        /// <summary>
        /// The world and local fields are independent here: setting one, or the parent, never
        /// updates the other, unlike Unity, which keeps them in step through the hierarchy.
        /// </summary>
        public Vector3 position, localPosition, localScale = Vector3.one, eulerAngles, localEulerAngles;
        public Quaternion rotation = Quaternion.identity, localRotation = Quaternion.identity;
        public Transform parent { get => _parent; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform root => _parent == null ? this : _parent.root;
        /// <summary>
        /// These are always the world axes, whatever the rotation, whereas Unity turns them by the
        /// transform's rotation.
        /// </summary>
        public Vector3 forward => Vector3.forward;
        public Vector3 right => Vector3.right;
        public Vector3 up => Vector3.up;
        /// <summary>
        /// worldStays is ignored and nothing is recalculated, unlike Unity, which by default
        /// adjusts the local values to keep the world pose.
        /// </summary>
        public void SetParent(Transform p, bool worldStays = true)
        {
            if (_parent == p) return;
            bool was = gameObject != null && gameObject.activeInHierarchy;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            if (gameObject != null) Engine.ActivationChanged(gameObject, was);
        }
        public Transform GetChild(int i) => children[i];
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/')) { t = t.children.FirstOrDefault(c => c.name == part); if (t == null) return null; }
            return t;
        }
        public int GetSiblingIndex() => _parent == null ? 0 : _parent.children.IndexOf(this);
        public void SetSiblingIndex(int i) { if (_parent == null) return; _parent.children.Remove(this); _parent.children.Insert(Math.Clamp(i, 0, _parent.children.Count), this); }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        /// <summary>
        /// Rotations only add to eulerAngles, and rotation, localRotation and localEulerAngles stay
        /// as they are, unlike Unity, where they change together.
        /// </summary>
        public void Rotate(Vector3 axis, float angle) => eulerAngles += axis * angle;
        public void Rotate(Vector3 euler) => eulerAngles += euler;
        public void Rotate(float x, float y, float z) => eulerAngles += new Vector3(x, y, z);
        /// <summary>
        /// No rotation or scale is applied: a direction comes back unchanged and a point is only
        /// offset by position, and LookAt does nothing, unlike Unity.
        /// </summary>
        public Vector3 TransformDirection(Vector3 v) => v;
        public Vector3 TransformPoint(Vector3 v) => position + v;
        public void LookAt(Vector3 v) { }
        public IEnumerator<Transform> GetEnumerator() => children.ToList().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector3 anchoredPosition3D { get => anchoredPosition; set => anchoredPosition = value; }
        public Vector2 anchoredPosition, sizeDelta = new Vector2(100, 100), anchorMin, anchorMax, pivot = new Vector2(0.5f, 0.5f), offsetMin, offsetMax;
        /// <summary>
        /// The rect comes from sizeDelta and pivot alone, whereas Unity's rect also grows by the
        /// anchors' spread over the parent's size.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
        public void GetWorldCorners(Vector3[] c)
        {
            var r = rect; var p = position + (Vector3)anchoredPosition;
            c[0] = p + new Vector3(r.x, r.y); c[1] = p + new Vector3(r.x, r.y + r.height); c[2] = p + new Vector3(r.x + r.width, r.y + r.height); c[3] = p + new Vector3(r.x + r.width, r.y);
        }
        public void SetSizeWithCurrentAnchors(RectTransform.Axis a, float size) { if (a == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size; }
        public enum Axis { Horizontal, Vertical }
        internal void CopyFrom(RectTransform t)
        {
            position = t.position; localPosition = t.localPosition; localScale = t.localScale; eulerAngles = t.eulerAngles; rotation = t.rotation;
            anchoredPosition = t.anchoredPosition; sizeDelta = t.sizeDelta; anchorMin = t.anchorMin; anchorMax = t.anchorMax; pivot = t.pivot;
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 one => new Vector2(1, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude == 0 ? zero : this / magnitude;
        public void Normalize() => this = normalized;
        public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => a + (b - a) * Mathf.Clamp01(t);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float f) => new Vector2(a.x * f, a.y * f);
        public static Vector2 operator *(float f, Vector2 a) => a * f;
        public static Vector2 operator /(Vector2 a, float f) => new Vector2(a.x / f, a.y / f);
        /// <summary>
        /// Exact component equality here and in Vector3, unlike Unity, whose == also counts vectors
        /// that differ by a tiny amount as equal.
        /// </summary>
        public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public override bool Equals(object o) => o is Vector2 v && v == this;
        public override int GetHashCode() => HashCode.Combine(x, y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:F1}, {y:F1})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 back => new Vector3(0, 0, -1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 left => new Vector3(-1, 0, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public float sqrMagnitude => x * x + y * y + z * z;
        public Vector3 normalized => magnitude == 0 ? zero : this / magnitude;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static Vector3 operator *(float f, Vector3 a) => a * f;
        public static Vector3 operator /(Vector3 a, float f) => new Vector3(a.x / f, a.y / f, a.z / f);
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && v == this;
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static Quaternion identity => new Quaternion { w = 1 };
        /// <summary>
        /// Always gives identity, unlike Unity, which builds the rotation from the angles.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) => identity;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color clear => new Color(0, 0, 0, 0);
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float w, float h) { this.x = x; this.y = y; width = w; height = h; }
        public Rect(Vector2 pos, Vector2 size) : this(pos.x, pos.y, size.x, size.y) { }
    }

    public static class Mathf
    {
        public const float PI = MathF.PI, Rad2Deg = 180f / MathF.PI, Deg2Rad = MathF.PI / 180f;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Clamp01(float v) => Math.Clamp(v, 0f, 1f);
        public static float Clamp(float v, float a, float b) => Math.Clamp(v, a, b);
        public static int Clamp(int v, int a, int b) => Math.Clamp(v, a, b);
        public static float Sign(float f) => f >= 0 ? 1 : -1;
        public static int RoundToInt(float f) => (int)MathF.Round(f, MidpointRounding.ToEven);
        public static int FloorToInt(float f) => (int)MathF.Floor(f);
        public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
        public static float Acos(float f) => MathF.Acos(f);
        public static float Abs(float f) => MathF.Abs(f);
        public static int Abs(int f) => Math.Abs(f);
        public static float Min(float a, float b) => MathF.Min(a, b);
        public static float Max(float a, float b) => MathF.Max(a, b);
        public static int Min(int a, int b) => Math.Min(a, b);
        public static int Max(int a, int b) => Math.Max(a, b);
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
        public static float value => (float)rng.NextDouble();
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime => Engine.DeltaTime;
        public static float timeScale { get; set; } = 1;
        /// <summary>
        /// Returns the same value as time, whereas in Unity real time since startup is a clock of
        /// its own.
        /// </summary>
        public static float realtimeSinceStartup => time;
    }

    public static class Debug
    {
        public static void Log(object o) => Console.WriteLine(o);
        public static void LogWarning(object o) => Console.WriteLine("Warning: " + o);
        public static void LogError(object o) => Console.WriteLine("Error: " + o);
        public static void LogException(Exception e) => Console.WriteLine("Exception: " + e);
        public static void DrawRay(Vector3 a, Vector3 b, Color c) { }
        public static void DrawRay(Vector3 a, Vector3 b) { }
    }

    public enum RuntimePlatform { OSXEditor, WindowsEditor, LinuxEditor, IPhonePlayer, Android, LinuxPlayer }
    public enum SystemLanguage { English, Greek, Unknown }

    public static class Application
    {
        /// <summary>Folder for saved data; IXRERIA_DATA sets it, else a folder beside the working directory.</summary>
        public static string persistentDataPath
        {
            get { var p = Environment.GetEnvironmentVariable("IXRERIA_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), "savedata"); Directory.CreateDirectory(p); return p; }
        }
        public static string dataPath => AppContext.BaseDirectory;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>
        /// Platform, version and system language are fixed values here, not read from the running
        /// system as in Unity.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isMobilePlatform => false;
        public static string version => "1.0";
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static bool Quitting { get; private set; }
        /// <summary>
        /// OpenURL only logs the address, and Quit only sets Quitting and logs, whereas Unity opens
        /// the link and ends the application.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
        public static void Quit() { Quitting = true; Debug.Log("Application.Quit"); }
        public static int targetFrameRate { get; set; }
    }

    /// <summary>String values by key, kept as JSON in one file under persistentDataPath, read on first use.</summary>
    public sealed class JsonFileValues
    {
        readonly string fileName;
        Dictionary<string, string> values;
        public JsonFileValues(string fileName) { this.fileName = fileName; }
        string FilePath => Path.Combine(Application.persistentDataPath, fileName);
        public Dictionary<string, string> Values => values ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        public void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        /// <summary>Forgets the cached values so the next read loads the file again.</summary>
        public void Reload() => values = null;
    }

    /// <summary>Kept as JSON in playerprefs.json under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static readonly JsonFileValues kept = new JsonFileValues("playerprefs.json");
        static Dictionary<string, string> V => kept.Values;
        /// <summary>
        /// Every setter and delete writes the file at once, unlike Unity, which writes to disk on
        /// Save or on quit.
        /// </summary>
        static void Put(string k, string v) { V[k] = v; Save(); }
        public static void Save() => kept.Save();
        public static void SetString(string k, string v) => Put(k, v);
        public static void SetInt(string k, int v) => Put(k, v.ToString());
        public static void SetFloat(string k, float v) => Put(k, v.ToString(System.Globalization.CultureInfo.InvariantCulture));
        /// <summary>
        /// Values are kept untyped, so GetString finds a key set with SetInt and GetInt parses one
        /// set with SetString; Unity keeps a type per key and gives the default on a mismatch.
        /// </summary>
        public static string GetString(string k, string d = "") => V.TryGetValue(k, out var v) ? v : d;
        public static int GetInt(string k, int d = 0) => V.TryGetValue(k, out var v) && int.TryParse(v, out var i) ? i : d;
        public static float GetFloat(string k, float d = 0) => V.TryGetValue(k, out var v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : d;
        public static bool HasKey(string k) => V.ContainsKey(k);
        public static void DeleteKey(string k) { V.Remove(k); Save(); }
        public static void DeleteAll() { V.Clear(); Save(); }
        /// <summary>Forgets the cached values so the next read loads the file again.</summary>
        public static void Reload() => kept.Reload();
    }

    /// <summary>Loads from the Resources folder that ships beside the game's assembly.</summary>
    public static class Resources
    {
        public static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        /// <summary>Lets the start register a prefab built in code under its resource path.</summary>
        public static void Register(string path, Object o) => registered[path] = o;
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            if (registered.TryGetValue(path, out var r) && type.IsInstanceOfType(r)) return r;
            var dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            var file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
            if (file == null) return null;
            var bytes = File.ReadAllBytes(file);
            bool image = file.EndsWith(".png") || file.EndsWith(".jpg");
            if ((type == typeof(Texture2D) || type == typeof(Texture) || (type == typeof(Object) && image)) && image) { var t = new Texture2D(2, 2); t.LoadImage(bytes); t.name = Path.GetFileNameWithoutExtension(file); return t; }
            if (type == typeof(Sprite) && image) { var t = new Texture2D(2, 2); t.LoadImage(bytes); return Sprite.Create(t, new Rect(0, 0, t.width, t.height), Vector2.zero); }
            // Any file found loads as an empty clip named after it, whose length is always 1,
            // unlike Unity's decoded audio.
            if (type == typeof(AudioClip)) return new AudioClip { name = Path.GetFileNameWithoutExtension(file) };
            if (type == typeof(TextAsset) || type == typeof(Object)) return new TextAsset(bytes) { name = Path.GetFileNameWithoutExtension(file) };
            return null;
        }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object =>
            Engine.roots.Where(g => !g.destroyed).SelectMany(g => g.components).OfType<T>().Concat(Engine.assets.OfType<T>()).Concat(registered.Values.OfType<T>()).Distinct().ToArray();
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public class TextAsset : Object
    {
        public readonly byte[] bytes;
        public TextAsset(byte[] b) { bytes = b; }
        public TextAsset(string s) { bytes = System.Text.Encoding.UTF8.GetBytes(s); }
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
    }

    public enum TextureFormat { RGBA32, RGB24, ARGB32, PVRTC_RGBA4, PVRTC }
    public class Texture : Object { public int width { get; protected set; } public int height { get; protected set; } }
    /// <summary>Holds encoded image bytes and reads a PNG or JPEG's real size.</summary>
    public class Texture2D : Texture
    {
        byte[] data;
        public Texture2D(int w, int h) { width = w; height = h; }
        public Texture2D(int w, int h, TextureFormat f, bool mip) : this(w, h) { }
        /// <summary>
        /// GIF bytes also load here, because ImageSize reads their size, whereas Unity's LoadImage
        /// accepts only PNG and JPEG.
        /// </summary>
        public bool LoadImage(byte[] bytes)
        {
            if (bytes == null) return false;
            var size = ImageSize(bytes);
            if (size == null) { width = height = 8; data = null; return false; }
            (width, height) = size.Value; data = bytes; return true;
        }
        /// <summary>
        /// Returns the loaded bytes as they are, so a JPEG stays a JPEG, and EncodeToJPG gives the
        /// same; Unity encodes the pixels in the asked format.
        /// </summary>
        public byte[] EncodeToPNG() => data ?? BlankPng(width, height);
        public byte[] EncodeToJPG(int q = 75) => EncodeToPNG();
        public void Apply() { }
        public void Resize(int w, int h) { width = w; height = h; }
        public static (int, int)? ImageSize(byte[] b)
        {
            if (b.Length > 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
                return ((b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19], (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23]);
            if (b.Length > 4 && b[0] == 0xFF && b[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < b.Length)
                {
                    if (b[i] != 0xFF) { i++; continue; }
                    int marker = b[i + 1], len = (b[i + 2] << 8) | b[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                        return ((b[i + 7] << 8) | b[i + 8], (b[i + 5] << 8) | b[i + 6]);
                    i += 2 + len;
                }
            }
            if (b.Length > 10 && b[0] == 'G' && b[1] == 'I' && b[2] == 'F') return (b[6] | (b[7] << 8), b[8] | (b[9] << 8));
            return null;
        }
        /// <summary>A blank (white) PNG of the given size: the placeholder for missing art.</summary>
        public static byte[] BlankPng(int w, int h)
        {
            w = Math.Max(1, w); h = Math.Max(1, h);
            var raw = new byte[(w * 3 + 1) * h];
            for (int y = 0; y < h; y++) for (int x = 0; x < w * 3; x++) raw[y * (w * 3 + 1) + 1 + x] = 255;
            var ms = new MemoryStream();
            ms.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            void Chunk(string type, byte[] d)
            {
                var t = System.Text.Encoding.ASCII.GetBytes(type);
                ms.Write(BE(d.Length)); ms.Write(t); ms.Write(d);
                ms.Write(BE((int)Crc(t.Concat(d))));
            }
            Chunk("IHDR", BE(w).Concat(BE(h)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
            var z = new MemoryStream();
            using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Optimal, true)) zs.Write(raw);
            Chunk("IDAT", z.ToArray());
            Chunk("IEND", new byte[0]);
            return ms.ToArray();
        }
        static uint Crc(IEnumerable<byte> data)
        {
            uint c = 0xFFFFFFFF;
            foreach (var b in data) { c ^= b; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; }
            return ~c;
        }
        static byte[] BE(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
    }
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D t, Rect r, Vector2 pivot) => new Sprite { texture = t, rect = r, name = t?.name };
        public static Sprite Create(Texture2D t, Rect r, Vector2 pivot, float ppu) => Create(t, r, pivot);
    }
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0], normals = new Vector3[0]; public Vector2[] uv = new Vector2[0]; public int[] triangles = new int[0];
        public void Clear() { vertices = normals = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }
    }
    public class MeshFilter : Component { public Mesh mesh = new Mesh(); }
    public class Material : Object { public Texture mainTexture; public Color color; }
    public class AudioClip : Object { public float length => 1; }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool mute, loop, playOnAwake;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// A muted source reports not playing here, whereas in Unity it plays silently; isPlaying
        /// also never turns false when a clip ends.
        /// </summary>
        public void Play() => isPlaying = !mute && clip != null;
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void PlayOneShot(AudioClip c, float v = 1) { }
        public static void PlayClipAtPoint(AudioClip c, Vector3 p, float v = 1) { }
    }
    public class AudioListener : Behaviour { public static float volume { get; set; } = 1; public static bool pause { get; set; } }

    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
        public Vector3 ScreenToWorldPoint(Vector3 v) => v;
        public Vector3 WorldToScreenPoint(Vector3 v) => v;
        public Ray ScreenPointToRay(Vector3 v) => new Ray(v, Vector3.forward);
    }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public class Canvas : Behaviour { public int sortingOrder; public bool overrideSorting; public float scaleFactor = 1; public Camera worldCamera; public RenderMode renderMode; public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height); }
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera c, Vector3 p) => p;
        public static bool RectangleContainsScreenPoint(RectTransform r, Vector2 p, Camera c)
        {
            var corners = new Vector3[4]; r.GetWorldCorners(corners);
            return p.x >= corners[0].x && p.x <= corners[2].x && p.y >= corners[0].y && p.y <= corners[2].y;
        }
    }
    /// <summary>No screen here: a capture writes a blank picture of the screen's size.</summary>
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string file) => File.WriteAllBytes(Path.Combine(Application.persistentDataPath, file), Texture2D.BlankPng(Screen.width / 10, Screen.height / 10));
    }
    /// <summary>No Java VM or phone here: an object keeps what is put on it (an intent's action, type, package and
    /// extras), a class's static string is its name, and starting an activity prints the intent it is given.</summary>
    public class AndroidJavaObject : IDisposable
    {
        string action, type, package;
        readonly Dictionary<string, object> extras = new Dictionary<string, object>();
        public AndroidJavaObject(string cls, params object[] args) { }
        /// <summary>An intent's setters and putExtra answer the intent; resolveActivity finds an app for it.</summary>
        public T Call<T>(string m, params object[] args)
        {
            if (m == "setAction") action = (string)args[0];
            else if (m == "setType") type = (string)args[0];
            else if (m == "setPackage") package = (string)args[0];
            else if (m == "putExtra") extras[(string)args[0]] = args[1];
            else if (m == "getPackageManager") return (T)(object)new AndroidJavaObject("android.content.pm.PackageManager");
            return this is T self ? self : default;
        }
        public void Call(string m, params object[] args) { if (m == "startActivity") Debug.Log("Android startActivity: " + args[0]); }
        public T Get<T>(string f) => default;
        public T GetStatic<T>(string f) => typeof(T) == typeof(string) ? (T)(object)f : (T)(object)new AndroidJavaObject(f);
        /// <summary>createChooser answers a chooser holding the intent and its title.</summary>
        public T CallStatic<T>(string m, params object[] args)
        {
            var chooser = new AndroidJavaObject(m) { action = "CHOOSER" };
            chooser.extras["INTENT"] = args[0]; chooser.extras["TITLE"] = args[1];
            return (T)(object)chooser;
        }
        public override string ToString() => "action " + action + (type == null ? "" : ", type " + type) + (package == null ? "" : ", package " + package) +
            string.Concat(extras.Select(e => ", " + e.Key + " " + (e.Value is AndroidJavaObject o ? "[" + o + "]" : e.Value)));
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string cls) : base(cls) { } }
    public class CanvasGroup : Behaviour { public float alpha = 1; public bool interactable = true, blocksRaycasts = true; }
    public class Renderer : Component { public Material material = new Material(); public bool enabled = true; }
    public class Collider : Component { public bool enabled = true; }
    public class BoxCollider : Collider { public Vector3 size = Vector3.one; public Bounds bounds => new Bounds { center = transform.position, extents = size * 0.5f }; }
    public enum ForceMode { Force, Impulse, VelocityChange, Acceleration }
    /// <summary>No physics scene: forces only change the velocity.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity; public bool isKinematic, useGravity; public float drag, angularDrag;
        /// <summary>
        /// Forces are added to velocity as they are, ignoring ForceMode, mass and frame time, and
        /// the explosion ignores its radius; in Unity the mode decides scaling by mass and time,
        /// and the explosion fades over its radius.
        /// </summary>
        public void AddForce(Vector3 f, ForceMode m = ForceMode.Force) => velocity += f;
        public void AddRelativeForce(Vector3 f, ForceMode m = ForceMode.Force) => velocity += f;
        public void AddExplosionForce(float force, Vector3 at, float radius) => velocity += (transform.position - at).normalized * force;
    }
    public struct Bounds { public Vector3 center, extents; }
    public struct ContactPoint { public Vector3 point, normal; }
    public class Collision { public GameObject gameObject; public Collider collider; public ContactPoint[] contacts = new ContactPoint[0]; public Vector3 relativeVelocity; }
    public struct Ray { public Vector3 origin, direction; public Ray(Vector3 o, Vector3 d) { origin = o; direction = d; } }
    public struct RaycastHit { public Transform transform; public Collider collider; public Vector3 point; public float distance; }
    public static class Physics
    {
        /// <summary>No physics scene here: nothing is hit.</summary>
        public static bool Raycast(Vector3 from, Vector3 dir, out RaycastHit hit, float dist) { hit = default; return false; }
        public static bool Raycast(Ray r, out RaycastHit hit) { hit = default; return false; }
    }

    public enum KeyCode { None, Escape, Return, Space, Backspace }
    public static class Input
    {
        /// <summary>The start may press a key for one frame.</summary>
        public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }
        public static int touchCount => 0;
        public static bool GetKeyDown(KeyCode k) => KeysDown.Contains(k);
        /// <summary>
        /// GetKey answers the same as GetKeyDown, from KeysDown alone, and every mouse button reads
        /// false; in Unity GetKey stays true while the key is held.
        /// </summary>
        public static bool GetKey(KeyCode k) => KeysDown.Contains(k);
        public static bool GetMouseButtonDown(int b) => false;
        public static bool GetMouseButtonUp(int b) => false;
        public static bool GetMouseButton(int b) => false;
    }
    public static class Screen { public static int width => 750; public static int height => 1334; public static float dpi => 326; }
    public static class SystemInfo
    {
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static string deviceModel => "StandIn";
        public static string deviceUniqueIdentifier => Environment.MachineName;
    }
    public static class TouchScreenKeyboard { public static bool visible => false; public static Rect area => new Rect(); }
    public static class Handheld { public static void Vibrate() { } }

    /// <summary>Public fields to and from JSON, through System.Text.Json.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions opts = new JsonSerializerOptions { IncludeFields = true, NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowReadingFromString, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
        /// <summary>
        /// System.Text.Json also writes public properties, which Unity's JsonUtility leaves out,
        /// and the pretty flag below is ignored.
        /// </summary>
        public static string ToJson(object o) => JsonSerializer.Serialize(o, o.GetType(), opts);
        public static string ToJson(object o, bool pretty) => ToJson(o);
        // As in the engine, objects and scriptable objects are never made from JSON (FromJsonOverwrite fills one).
        public static T FromJson<T>(string s) => typeof(Object).IsAssignableFrom(typeof(T))
            ? throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + typeof(T).Name + "'.")
            : JsonSerializer.Deserialize<T>(s, opts);
        /// <summary>
        /// Every public field is overwritten from a fresh object, so fields absent from the JSON
        /// take that object's defaults, whereas Unity leaves them unchanged.
        /// </summary>
        public static void FromJsonOverwrite(string s, object o) { var v = JsonSerializer.Deserialize(s, o.GetType(), opts); foreach (var f in o.GetType().GetFields()) f.SetValue(o, f.GetValue(v)); }
    }
}
