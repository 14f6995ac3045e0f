// The start: builds the scene, runs the frame loop, and hands each typed line to the game as a tap.
//   <Button name>  GameControl.Clickity(name), e.g. Play, Store, Video, buy1letters
//   <letter>       taps the keyboard key showing it
//   <number>       taps that answer slot (1 = first)
//   photo <file>   the native camera's part: sends OnImageSuccess to CameraShotEventListener
//   state          prints the game state, wallet, word length and keyboard
//   quit           ends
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
            else if (Regex.IsMatch(line, "^[A-Za-z][A-Za-z0-9_ ]*$"))
            {
                // As in the engine, an exception in the game's code is logged and the loop goes on.
                try { control.Clickity(line); } catch (Exception e) { Debug.LogException(e); }
            }
            else { Console.WriteLine("unknown command: " + line); continue; }
            Engine.RunUntilIdle(300);
        }
        return 0;
    }

    static void PrintState(GameControl control, Level level)
    {
        var model = GameModel.instance;
        Console.WriteLine($"state {control.GameState} | coins {model.Coins} skips {model.Skips} reveals {model.Reveals}");
        if (level.UsedAnswers != null && (control.GameState == GameStateEnum.Playing || control.GameState == GameStateEnum.Daily))
        {
            Console.WriteLine($"word {level.answerNoSpace.Length} letters | slots [{string.Join(" ", level.UsedAnswers.Select(a => a.isOpen ? "_" : a.letter))}]");
            Console.WriteLine($"keyboard {string.Join(" ", level.keys.Take(level.NumKeysToUse).Select(k => k.isClicked ? "." : k.letter))}");
        }
    }
}
