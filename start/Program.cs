// The start: builds the scene, runs the frame loop, and hands each typed line to the game as a tap.
//   <Button name>  GameControl.Clickity(name), e.g. Play, Store, Video, buy1letters
//   <letter>       taps the keyboard key showing it
//   <number>       taps that answer slot (1 = first)
//   call <Method>  a popup's own button: calls that public method of the newest open component having it
//   type <Field> <text>  fills the text field of that name in an open popup
//   tap <name> [n] taps the n-th (default 1st) shown object of that name (or a copy of it), e.g. ItemPrefab: a promo slider item
//   photo <file>   the native camera's part: sends OnImageSuccess to CameraShotEventListener
//   link <url>     the phone opening a shared level's link: sends OpenDeepLink to the game
//   state          prints the game state, wallet, open popups, word length and keyboard
//   quit           ends (as the end of the input does), running OnApplicationQuit
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static int Main()
    {
        var camera = Scene.Build();
        var control = camera.GetComponent<GameControl>();
        var level = camera.GetComponent<Level>();
        var camListener = new GameObject("CameraShotEventListener", typeof(CameraShotEventListener));
        CameraShotEventListener.onImageSaved += path => Console.WriteLine("photo saved: " + path);
        CameraShotEventListener.onImageLoad += (path, tex) => Console.WriteLine("photo loaded: " + tex.width + "x" + tex.height);
        CameraShotEventListener.onError += err => Console.WriteLine("photo error: " + err);
        Engine.RunUntilIdle(300);
        PrintState(control, level);
        string line;
        while (!Application.Quitting && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "") continue;
            if (line == "quit") break;
            if (line == "state") { PrintState(control, level); continue; }
            if (line.StartsWith("photo "))
            {
                CameraShot.CameraShot.mode = 1;
                camListener.SendMessage("OnImageSuccess", System.IO.Path.GetFullPath(line.Substring(6).Trim()));
            }
            else if (line.StartsWith("link ")) camera.SendMessage("OpenDeepLink", line.Substring(5).Trim());
            else if (line.Length == 1 && char.IsLetter(line[0]))
            {
                var key = level.keys.FirstOrDefault(k => k.gameObject.activeInHierarchy && !k.isClicked && k.letter == line.ToUpper());
                if (key == null) { Console.WriteLine("no free key " + line.ToUpper()); continue; }
                key.GetComponent<Button>().Press();
            }
            else if (int.TryParse(line, out int slot))
            {
                if (level.UsedAnswers == null || slot < 1 || slot > level.UsedAnswers.Count) { Console.WriteLine("no slot " + slot); continue; }
                level.UsedAnswers[slot - 1].GetComponent<Button>().Press();
            }
            else if (Regex.Match(line, @"^call (\w+)$") is var call && call.Success)
            {
                var target = Shown<MonoBehaviour>().Select(c => (c, m: c.GetType().GetMethod(call.Groups[1].Value, Type.EmptyTypes))).LastOrDefault(t => t.m != null);
                if (target.m == null) { Console.WriteLine("nothing open has " + call.Groups[1].Value); continue; }
                try { target.m.Invoke(target.c, null); } catch (Exception e) { Debug.LogException(e.InnerException ?? e); }
            }
            else if (Regex.Match(line, @"^type (\w+) (.*)$") is var type && type.Success)
            {
                var field = Shown<MonoBehaviour>().Select(c => c.GetType().GetField(type.Groups[1].Value)?.GetValue(c)).OfType<InputField>().LastOrDefault();
                if (field == null) { Console.WriteLine("no open text field " + type.Groups[1].Value); continue; }
                field.text = type.Groups[2].Value;
            }
            else if (Regex.Match(line, @"^tap (\S+)(?: (\d+))?$") is var tap && tap.Success)
            {
                var buttons = Shown<Button>().Where(b => b.gameObject.name == tap.Groups[1].Value || b.gameObject.name == tap.Groups[1].Value + "(Clone)").ToList();
                int n = tap.Groups[2].Success ? int.Parse(tap.Groups[2].Value) : 1;
                if (n < 1 || n > buttons.Count) { Console.WriteLine("no shown " + tap.Groups[1].Value + " " + n); continue; }
                buttons[n - 1].Press();
            }
            else if (Regex.IsMatch(line, "^[A-Za-z][A-Za-z0-9_ ]*$"))
            {
                // As in the engine, an exception in the game's code is logged and the loop goes on.
                try { control.Clickity(line); } catch (Exception e) { Debug.LogException(e); }
            }
            else { Console.WriteLine("unknown command: " + line); continue; }
            Engine.RunUntilIdle(300);
        }
        Engine.Quit();
        return 0;
    }

    /// <summary>The components of type T on objects shown now.</summary>
    public static System.Collections.Generic.IEnumerable<T> Shown<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>().Where(c => c.gameObject.activeInHierarchy);

    static void PrintState(GameControl control, Level level)
    {
        var model = GameModel.instance;
        Console.WriteLine($"state {control.GameState} | coins {model.Coins} skips {model.Skips} reveals {model.Reveals}");
        if (control.popupStack.Count > 0) Console.WriteLine("open: " + string.Join(", ", control.popupStack.Select(p => p.name.Replace("(Clone)", ""))));
        var cells = Shown<PackageCell>().ToList();
        if (cells.Count > 0) Console.WriteLine("packs: " + string.Join(", ", cells.Select(c => $"{c.Title[0].text} ({(c.GetComponent<Button>().interactable && c.GetComponent<Button>().enabled ? "on" : "off")}, tap {c.name.Replace("(Clone)", "")} {cells.Where(x => x.name == c.name).ToList().IndexOf(c) + 1})")));
        var promos = IxreRia.Promo.PromotedModel.instance.SliderItems;
        if (promos.Count > 0) Console.WriteLine($"promo slider: {string.Join(", ", promos.Select((p, i) => (i + 1) + " " + p.ItemID))} ({Shown<Button>().Count(b => b.gameObject.name == "ItemPrefab(Clone)")} shown, tap ItemPrefab <n>)");
        if (level.UsedAnswers != null && (control.GameState == GameStateEnum.Playing || control.GameState == GameStateEnum.Daily))
        {
            Console.WriteLine($"word {level.answerNoSpace.Length} letters | slots [{string.Join(" ", level.UsedAnswers.Select(a => a.isOpen ? "_" : a.letter))}]");
            Console.WriteLine($"keyboard {string.Join(" ", level.keys.Take(level.NumKeysToUse).Select(k => k.isClicked ? "." : k.letter))}");
        }
    }
}
