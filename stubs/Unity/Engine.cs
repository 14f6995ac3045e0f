// Stand-in for the Unity engine core (UnityEngine): objects, components, the frame loop and coroutines.
// Unity itself is not rebuilt; this lets the game's scripts run in a plain .NET process.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;
        public override string ToString() => name;
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object ob ? this == ob : (o == null && destroyed);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Destruction happens at once here and the delay argument is ignored. Unity waits for the
        /// delay, then destroys the object after the current frame's Update loop.
        /// </summary>
        public static void Destroy(Object o, float delay = 0) { if (o) Engine.Destroy(o); }
        public static void DestroyImmediate(Object o) { if (o) Engine.Destroy(o); }
        /// <summary>
        /// This stub does nothing here. In Unity, this call keeps the object alive when a new scene
        /// loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { }
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent);
        /// <summary>
        /// The worldStays argument is ignored. The clone is always parented as in the two-argument
        /// overload, while Unity uses the flag to decide whether world position is kept.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldStays) where T : Object => (T)Engine.Clone(original, parent);
        /// <summary>
        /// The position and rotation are ignored, and the clone has no parent. Unity places the
        /// clone at the given position and rotation.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 pos, Quaternion rot) where T : Object => (T)Engine.Clone(original, null);
        /// <summary>
        /// Position and rotation are dropped here too, unlike in Unity.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 pos, Quaternion rot) => Engine.Clone(original, null);
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type t) => Engine.AllComponents(true).FirstOrDefault(c => t.IsInstanceOfType(c));
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.AllComponents(true).OfType<T>().ToArray();
        public static Object[] FindObjectsOfType(Type t) => Engine.AllComponents(true).Where(t.IsInstanceOfType).ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public string tag = "Untagged";
        public Transform transform { get; }
        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] comps)
        {
            this.name = name;
            // Every object gets a RectTransform in this stub. In Unity, a plain GameObject gets a
            // Transform.
            transform = new RectTransform();
            transform.Attach(this);
            components.Add(transform);
            Engine.roots.Add(this);
            foreach (var t in comps) AddComponent(t);
        }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            Engine.ActivationChanged(this, was);
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            var c = (Component)Activator.CreateInstance(t);
            c.Attach(this);
            components.Add(c);
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            Engine.Added(c);
            return c;
        }
        // A component destroyed alone leaves the list; those of a destroyed object stay on it, equal to null but readable, as in the engine.
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type t) => components.FirstOrDefault(c => t.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Engine.Walk(this, g => { if (includeInactive || g.activeInHierarchy) list.AddRange(g.GetComponents<T>()); });
            return list.ToArray();
        }
        public T GetComponentInParent<T>() { for (var t = transform; t != null; t = t.parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; } return default; }
        public bool CompareTag(string t) => tag == t;
        /// <summary>
        /// Only exact name matches are found. Unity also accepts a path of names separated by '/'.
        /// </summary>
        public static GameObject Find(string name) => Engine.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        public static GameObject FindWithTag(string tag) => Engine.AllObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        public void SendMessage(string method, object value = null)
        {
            bool found = false;
            foreach (var c in components.ToArray())
            {
                var m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m == null) continue;
                found = true;
                var result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
                if (result is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            if (!found) Debug.LogError("SendMessage " + method + " has no receiver!");
        }
    }

    public class Component : Object
    {
        GameObject go;
        internal virtual void Attach(GameObject g) { go = g; name = g.name; }
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public new string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type t) => go.GetComponent(t);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public bool CompareTag(string t) => go.tag == t;
        public void SendMessage(string method, object value = null) => go.SendMessage(method, value);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set { if (_enabled == value) return; _enabled = value; if (gameObject != null && gameObject.activeInHierarchy && this is MonoBehaviour m) Engine.Call(m, value ? "OnEnable" : "OnDisable"); }
        }
        internal void EnabledRaw(bool v) => _enabled = v;
        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<(string method, float at, float repeat)> invokes = new List<(string, float, float)>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(routine, this);
            coroutines.Add(c);
            c.Step();
            return c;
        }
        public Coroutine StartCoroutine(string method) => StartCoroutine((IEnumerator)Engine.Find(this, method).Invoke(this, null));
        public void StopCoroutine(Coroutine c) { if (c != null) { c.done = true; coroutines.Remove(c); } }
        public void StopCoroutine(IEnumerator e) { foreach (var c in coroutines.Where(c => c.root == e).ToList()) StopCoroutine(c); }
        public void StopCoroutine(string method) { foreach (var c in coroutines.Where(c => c.method == method).ToList()) StopCoroutine(c); }
        public void StopAllCoroutines() { foreach (var c in coroutines) c.done = true; coroutines.Clear(); }
        public void Invoke(string method, float delay) => invokes.Add((method, Time.time + delay, -1));
        public void InvokeRepeating(string method, float delay, float rate) => invokes.Add((method, Time.time + delay, rate));
        public void CancelInvoke() => invokes.Clear();
        public void CancelInvoke(string method) => invokes.RemoveAll(i => i.method == method);
        public bool IsInvoking(string method) => invokes.Any(i => i.method == method);
        public static void print(object o) => Debug.Log(o);
    }

    public class YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float s) { seconds = s; } }
    /// <summary>
    /// A coroutine that yields this resumes on the next frame's coroutine pass, because Blocked
    /// falls to its default case. Unity resumes it at the end of the same frame, after rendering.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitUntil : CustomYieldInstruction { readonly Func<bool> p; public WaitUntil(Func<bool> p) { this.p = p; } public override bool keepWaiting => !p(); }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly IEnumerator root;
        internal readonly MonoBehaviour owner;
        internal string method;
        internal bool done;
        object waiting;
        float resumeAt;
        internal Coroutine(IEnumerator e, MonoBehaviour o) { root = e; owner = o; stack.Push(e); }

        bool Blocked()
        {
            switch (waiting)
            {
                case null: return false;
                case Coroutine c: return !c.done;
                case WaitForSeconds _: return Time.time < resumeAt;
                case CustomYieldInstruction y: return y.keepWaiting;
                case WWW w: return !w.isDone;
                case AsyncOperation a: return !a.isDone;
                case Func<bool> f: return !f();
                default: return false;
            }
        }

        internal void Step()
        {
            if (done) return;
            if (Blocked()) return;
            waiting = null;
            while (stack.Count > 0)
            {
                bool moved;
                try { moved = stack.Peek().MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Finish(); return; }
                if (!moved) { stack.Pop(); continue; }
                var y = stack.Peek().Current;
                if (y is IEnumerator inner && !(y is CustomYieldInstruction)) { stack.Push(inner); continue; }
                if (y is WaitForSeconds ws) resumeAt = Time.time + ws.seconds;
                waiting = y;
                return;
            }
            Finish();
        }
        void Finish() { done = true; owner.coroutines.Remove(this); }
    }

    /// <summary>
    /// Progress is only ever 0 or 1, and allowSceneActivation has no effect. In Unity, progress
    /// rises gradually and stops at 0.9 while activation is disallowed.
    /// </summary>
    public class AsyncOperation : YieldInstruction { public bool isDone { get; internal set; } = true; public float progress => isDone ? 1 : 0; public bool allowSceneActivation { get; set; } = true; }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string h) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float a, float b) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int a, int b) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public readonly Type type; public RequireComponent(Type t) { type = t; } }
    [AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// No Awake or OnEnable is called on the new instance, unlike in Unity.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject { var o = Activator.CreateInstance<T>(); Engine.assets.Add(o); return o; }
    }

    /// <summary>The frame loop: runs Awake, OnEnable, Start, Update, coroutines, invokes, OnDisable and OnDestroy.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> assets = new List<Object>();
        public static float DeltaTime = 1f / 30f;
        public static int Frame { get; private set; }
        public static event Action BeforeFrame;

        internal static IEnumerable<GameObject> AllObjects() { var l = new List<GameObject>(); foreach (var r in roots.ToArray()) if (r.transform.parent == null) Walk(r, l.Add); return l; }
        internal static void Walk(GameObject g, Action<GameObject> a) { if (g.destroyed) return; a(g); foreach (var c in g.transform.children.ToArray()) Walk(c.gameObject, a); }
        internal static IEnumerable<Component> AllComponents(bool activeOnly) =>
            AllObjects().Where(g => !activeOnly || g.activeInHierarchy).SelectMany(g => g.components.ToArray()).Where(c => !c.destroyed);

        internal static MethodInfo Find(object o, string m)
        {
            for (var t = o.GetType(); t != null; t = t.BaseType)
            {
                var mi = t.GetMethod(m, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (mi != null) return mi;
            }
            return null;
        }
        internal static void Call(MonoBehaviour m, string method)
        {
            var mi = Find(m, method);
            if (mi == null) return;
            try { var r = mi.Invoke(m, null); if (r is IEnumerator e) m.StartCoroutine(e); }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour m && c.gameObject.activeInHierarchy) { Awake(m); if (m.enabled) Call(m, "OnEnable"); }
        }
        static void Awake(MonoBehaviour m) { if (m.awoken) return; m.awoken = true; Call(m, "Awake"); }

        internal static void ActivationChanged(GameObject g, bool was)
        {
            bool now = g.activeInHierarchy;
            if (was == now) return;
            var list = new List<MonoBehaviour>();
            Walk(g, x => { if (now ? x.activeInHierarchy : (x == g || x.active)) list.AddRange(x.components.OfType<MonoBehaviour>()); });
            foreach (var m in list)
            {
                if (now) { Awake(m); if (m.enabled) Call(m, "OnEnable"); }
                else { if (m.enabled) Call(m, "OnDisable"); m.StopAllCoroutines(); }
            }
        }

        internal static void Destroy(Object o)
        {
            if (o is GameObject g)
            {
                var all = new List<GameObject>(); Walk(g, all.Add);
                foreach (var x in all) { foreach (var m in x.components.OfType<MonoBehaviour>()) { if (x.activeInHierarchy && m.enabled) Call(m, "OnDisable"); if (m.awoken) Call(m, "OnDestroy"); m.StopAllCoroutines(); m.destroyed = true; } }
                g.transform.SetParent(null);
                foreach (var x in all) { x.destroyed = true; roots.Remove(x); }
            }
            else if (o is Component c) { if (c is MonoBehaviour m) { if (m.awoken) Call(m, "OnDestroy"); m.StopAllCoroutines(); } c.destroyed = true; c.gameObject.components.Remove(c); }
            else o.destroyed = true;
        }

        internal static Object Clone(Object original, Transform parent)
        {
            if (original is GameObject g) { var copy = CloneTree(g, parent, new Dictionary<object, object>()); return copy; }
            if (original is Component c) { var copy = (GameObject)Clone(c.gameObject, parent); return copy.GetComponent(c.GetType()); }
            if (original is ScriptableObject so) { var copy = (Object)Activator.CreateInstance(so.GetType()); CopyFields(so, copy, null); return copy; }
            return original;
        }
        static GameObject CloneTree(GameObject g, Transform parent, Dictionary<object, object> map)
        {
            // Build the copy inactive, fix references, then activate so Awake sees its fields.
            var pairs = new List<(GameObject, GameObject)>();
            var copy = CopyShape(g, parent, map, pairs);
            foreach (var (src, dst) in pairs)
                for (int i = 1; i < src.components.Count; i++) CopyFields(src.components[i], dst.components[i], map);
            foreach (var (src, dst) in pairs) { var t = (RectTransform)src.transform; var d = (RectTransform)dst.transform; d.CopyFrom(t); }
            if (g.active) copy.SetActive(true);
            return copy;
        }
        static GameObject CopyShape(GameObject g, Transform parent, Dictionary<object, object> map, List<(GameObject, GameObject)> pairs)
        {
            var copy = new GameObject(parent == null && g.transform.parent == null ? g.name + "(Clone)" : g.name) { tag = g.tag };
            copy.active = false;
            map[g] = copy; map[g.transform] = copy.transform;
            if (parent != null) copy.transform.SetParent(parent);
            foreach (var c in g.components.Skip(1))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType()); nc.Attach(copy); copy.components.Add(nc); map[c] = nc;
                if (c is Behaviour b) ((Behaviour)nc).EnabledRaw(b.enabled);
            }
            pairs.Add((g, copy));
            foreach (var ch in g.transform.children.ToArray()) { var cc = CopyShape(ch.gameObject, copy.transform, map, pairs); cc.active = ch.gameObject.active; }
            return copy;
        }
        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && f.FieldType.IsGenericType) continue;
                    var v = f.GetValue(src);
                    if (map != null && v != null && map.TryGetValue(v, out var mapped)) v = mapped;
                    // The copy gets its own event; as with listeners set in the editor, those aimed at a copied object follow it to the copy, the rest are left behind.
                    else if (map != null && IsEvent(v?.GetType())) v = CopyEvent(v, map);
                    else if (map != null && v is Array arr && arr.Length > 0 && (arr.GetValue(0) is Object))
                    {
                        var na = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                        for (int i = 0; i < arr.Length; i++) { var e = arr.GetValue(i); na.SetValue(e != null && map.TryGetValue(e, out var m2) ? m2 : e, i); }
                        v = na;
                    }
                    else if (v is System.Collections.IList list && !(v is Array) && f.FieldType.IsGenericType)
                    {
                        var nl = (System.Collections.IList)Activator.CreateInstance(v.GetType());
                        foreach (var e in list) nl.Add(map != null && e != null && map.TryGetValue(e, out var m3) ? m3 : e);
                        v = nl;
                    }
                    f.SetValue(dst, v);
                }
        }

        static object CopyEvent(object e, Dictionary<object, object> map)
        {
            var copy = Activator.CreateInstance(e.GetType());
            FieldInfo f = null;
            for (var t = e.GetType(); f == null; t = t.BaseType) f = t.GetField("listeners", BindingFlags.Instance | BindingFlags.NonPublic);
            var to = (System.Collections.IList)f.GetValue(copy);
            foreach (Delegate d in (System.Collections.IList)f.GetValue(e))
                if (d.Target != null && map.TryGetValue(d.Target, out var target)) to.Add(Delegate.CreateDelegate(d.GetType(), target, d.Method));
            return copy;
        }
        static bool IsEvent(Type t) => t != null && (t.Namespace == "UnityEngine.Events" || IsEvent(t.BaseType));
        /// <summary>Runs one frame: Start for new behaviours, Update, coroutines and invokes.</summary>
        public static void Step()
        {
            BeforeFrame?.Invoke();
            Time.time += DeltaTime;
            Frame++;
            var comps = AllComponents(true).OfType<MonoBehaviour>().Where(m => m.enabled).ToList();
            foreach (var m in comps) if (!m.started && !m.destroyed) { m.started = true; Call(m, "Start"); }
            foreach (var m in comps) if (!m.destroyed && m.enabled && m.gameObject.activeInHierarchy) Call(m, "Update");
            foreach (var m in AllComponents(true).OfType<MonoBehaviour>().ToList())
            {
                foreach (var c in m.coroutines.ToArray()) c.Step();
                foreach (var inv in m.invokes.ToArray())
                {
                    if (inv.at > Time.time || m.destroyed) continue;
                    m.invokes.Remove(inv);
                    if (inv.repeat >= 0) m.invokes.Add((inv.method, Time.time + Math.Max(inv.repeat, DeltaTime), inv.repeat));
                    Call(m, inv.method);
                }
            }
            foreach (var m in comps) if (!m.destroyed && m.enabled && m.gameObject.activeInHierarchy) Call(m, "LateUpdate");
            DG.Tweening.DOTween.Step(DeltaTime);
        }
        public static void Run(int frames) { for (int i = 0; i < frames; i++) Step(); }
        /// <summary>Runs frames until nothing waits (no coroutine, invoke, tween or web request), at most maxFrames;
        /// while a web request is out, frames wait for it in real time (up to ten times as many).</summary>
        public static void RunUntilIdle(int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames || (WWW.Pending > 0 && i < maxFrames * 10); i++)
            {
                if (WWW.Pending > 0) System.Threading.Thread.Sleep(5);
                Step();
                if (i > 2 && !Busy()) return;
            }
        }
        public static bool Busy() =>
            AllComponents(true).OfType<MonoBehaviour>().Any(m => m.coroutines.Count > 0 || m.invokes.Any(x => x.repeat < 0)) || DG.Tweening.DOTween.Active > 0 || WWW.Pending > 0;
        /// <summary>Takes an object built inactive out of the scene as a prefab asset: nothing runs on it, and its copies come out with the given activeSelf.</summary>
        public static void ToAsset(GameObject g, bool activeSelf)
        {
            g.transform.SetParent(null);
            roots.Remove(g);
            g.active = activeSelf;
        }
        /// <summary>The application ends: OnApplicationQuit runs on every behaviour, as in the engine.</summary>
        public static void Quit() { foreach (var m in AllComponents(false).OfType<MonoBehaviour>().ToList()) Call(m, "OnApplicationQuit"); }
        /// <summary>Forgets the whole scene (for tests).</summary>
        public static void Reset() { foreach (var r in roots.ToArray()) if (!r.destroyed && r.transform.parent == null) Destroy(r); roots.Clear(); DG.Tweening.DOTween.KillAll(); }
    }
}
