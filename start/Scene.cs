// Does the engine's scene part: builds the game's objects in code with the game's own components,
// filling each public (or [SerializeField]) reference the way the editor would: a component field
// gets a child object carrying that component, an array or list gets a few of them, and a field whose
// type already sits on the main camera points at that one. Art is left blank: a sprite field gets a blank placeholder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    static readonly Dictionary<Type, Component> shared = new Dictionary<Type, Component>();
    /// <summary>How many items an array or list field of a type gets.</summary>
    static readonly Dictionary<string, int> counts = new Dictionary<string, int> { { "keys", 21 }, { "answers", 22 }, { "bigImages", 5 }, { "SliderItems", 0 } };
    /// <summary>The controller each popup template carries (the field's own type when none is named).</summary>
    static readonly Dictionary<string, Type> controllers = new Dictionary<string, Type> {
        { "StoreCanvasPrefab", typeof(StoreViewController) }, { "BadRateCanvas", typeof(BadRateController) }, { "ProfileCanvas", typeof(ProfileViewController) },
        { "NotificationPopup", typeof(NotificationsPopupVC) }, { "FactoryShareCanvas", typeof(SharedLevelViewController) },
        { "OnboardCanvas", typeof(OnBoardingViewController) }, { "FactoryCanvas", typeof(GifCanvasVC) }, { "Suggestions", typeof(BadRateController) },
        { "Problem", typeof(BadRateController) }, { "UsernameCanvas", typeof(UsernameViewController) }, { "GameModeCanvas", typeof(PlayModeVC) } };
    /// <summary>Set by the game at run time, empty in the scene.</summary>
    static readonly HashSet<string> runtime = new HashSet<string> { "GifLoaderInstance" };

    public static GameObject Camera;

    /// <summary>The main camera with the game's scene-wide components, everything they reference built below it.</summary>
    public static GameObject Build()
    {
        Camera = new GameObject("Main Camera") { tag = "MainCamera" };
        Camera.SetActive(false);
        foreach (var t in new[] { typeof(Camera), typeof(AudioSource), typeof(GameModel), typeof(GameControl), typeof(Level), typeof(Ads), typeof(SoundObject),
            typeof(Purchaser), typeof(SocialModel), typeof(IxreRia.Promo.PromotedModel), typeof(PackageManager), typeof(GifLoaderModel), typeof(ToastController), typeof(GameAnalytics),
            typeof(PermissionRequest), typeof(ChristmasFreeby) })
            shared[t] = Camera.AddComponent(t);
        foreach (var c in shared.Values.ToList()) Fill(c, 0);
        // The answer pad's slots are plain objects in the scene, each one an answer button.
        foreach (var slot in ((Level)shared[typeof(Level)]).Answers.answers)
        {
            Fill(Dress(slot, typeof(AnswerButtons)), 1);
        }
        var control = (GameControl)shared[typeof(GameControl)];
        // The home screen shows the promo slider.
        Fill(Dress(Child("PromotedSlider", control.HomeCanvasMain), typeof(PromotedSlider)), 1);
        // The feedback popups' forms, each of its type.
        control.Suggestions.GetComponent<BadRateController>().TheType = BadRateController.BadRateType.Suggestion;
        control.Problem.GetComponent<BadRateController>().TheType = BadRateController.BadRateType.Problem;
        // Each of the GIF loader's players reports its events to the loader's handler for its slot.
        var gifLoader = control.GifLoaderPrefab;
        gifLoader.MediaPlayers[0].Events.AddListener(gifLoader.OnVideoEvent1);
        gifLoader.MediaPlayers[1].Events.AddListener(gifLoader.OnVideoEvent2);
        gifLoader.MediaPlayers[2].Events.AddListener(gifLoader.OnVideoEvent3);
        gifLoader.MediaPlayers[3].Events.AddListener(gifLoader.OnVideoEvent4);
        Camera.SetActive(true);
        return Camera;
    }

    static IEnumerable<FieldInfo> SceneFields(Type t)
    {
        for (; t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))) yield return f;
    }

    static void Fill(Component owner, int depth)
    {
        foreach (var f in SceneFields(owner.GetType()))
        {
            var ft = f.FieldType;
            if (f.GetValue(owner) != null || runtime.Contains(f.Name)) continue;
            if (Makeable(ft)) f.SetValue(owner, Make(ft, f.Name, owner, depth));
            else if (ft == typeof(Sprite)) f.SetValue(owner, new Sprite { name = f.Name }); // a blank placeholder for the missing art
            else if (ft.IsArray && Makeable(ft.GetElementType()))
            {
                int n = counts.TryGetValue(f.Name, out var c) ? c : 4;
                var arr = Array.CreateInstance(ft.GetElementType(), n);
                for (int i = 0; i < n; i++) arr.SetValue(Make(ft.GetElementType(), f.Name + i, owner, depth), i);
                f.SetValue(owner, arr);
            }
            else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && Makeable(ft.GetGenericArguments()[0]))
            {
                var list = (IList)Activator.CreateInstance(ft);
                for (int i = 0; i < (counts.TryGetValue(f.Name, out var c) ? c : 4); i++) list.Add(Make(ft.GetGenericArguments()[0], f.Name + i, owner, depth));
                f.SetValue(owner, list);
            }
        }
    }

    static bool Makeable(Type t) => t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface);

    static object Make(Type t, string name, Component owner, int depth)
    {
        if (shared.TryGetValue(t, out var s)) return s;
        if (t == typeof(Transform) || t == typeof(RectTransform)) return Child(name, owner).transform;
        var g = Child(name, owner);
        if (t == typeof(GameObject)) return g;
        if (depth > 5) return null;
        var c = controllers.TryGetValue(name, out var ct) && t.IsAssignableFrom(ct) ? Dress(g, ct) : Dress(g, t);
        if (ct != null && c.GetType() != ct) Fill(Dress(g, ct), depth + 1);
        bool prefab = name.EndsWith("Prefab");
        // GameControl switches the tutorial on only when it is needed, so the scene holds it off.
        if (prefab || t == typeof(Tutorial) || (owner is GameControl && typeof(GOHelper).IsAssignableFrom(t) && IsPopup(name))) g.SetActive(false);
        Fill(c, depth + 1);
        // A prefab is an asset, not in the scene; the GIF loader's is saved inactive, so it starts once LoadGif has set it up.
        if (prefab) Engine.ToAsset(g, name != "GifLoaderPrefab");
        return c;
    }

    /// <summary>Adds component t to g with what it needs around it: a tappable thing gets an Image and a Button, a key, slot or button a Text child.</summary>
    static Component Dress(GameObject g, Type t)
    {
        if (typeof(GOHelper).IsAssignableFrom(t)) { g.AddComponent<CanvasGroup>(); g.AddComponent<Canvas>(); }
        if (typeof(Selectable).IsAssignableFrom(t) || t == typeof(KeyboardClick) || t == typeof(AnswerButtons) || t == typeof(BubbleButton) || t == typeof(PackageCell)) { g.AddComponent<Image>(); if (t != typeof(Button)) g.AddComponent<Button>(); }
        if (t == typeof(KeyboardClick) || t == typeof(AnswerButtons) || typeof(Button).IsAssignableFrom(t)) Child("Text", g.transform).AddComponent<Text>();
        return g.GetComponent(t) ?? g.AddComponent(t);
    }

    /// <summary>GameControl instantiates these by name, so they are templates, kept off.</summary>
    static bool IsPopup(string field) => field == "Suggestions" || field == "Problem" || field.EndsWith("Canvas") && field != "HomeCanvasMain" && field != "TopBarCanvas" && field != "DownloadCanvas" && field != "WinScreenCanvas" && field != "GameCanvas" && field != "LetterCanvas" && field != "StoreCanvas";

    static GameObject Child(string name, Component owner)
    {
        var g = new GameObject(name);
        g.SetActive(false);
        g.transform.SetParent(owner.transform);
        g.SetActive(true);
        return g;
    }
}
