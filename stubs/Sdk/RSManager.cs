// Stand-in for the runtime serialization plug-in's RSManager: values kept by key as JSON in
// rsmanager.json under persistentDataPath; Save writes the file.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class RSManager
{
    static Dictionary<string, string> values;
    static string File => Path.Combine(Application.persistentDataPath, "rsmanager.json");
    static Dictionary<string, string> V => values ??= System.IO.File.Exists(File)
        ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>();
    public static bool ContainsKey(string key) => V.ContainsKey(key);
    public static T Deserialize<T>(string key, T defaultValue) => V.TryGetValue(key, out var s) ? JsonSerializer.Deserialize<T>(s) : defaultValue;
    public static void Serialize<T>(T value, string key) => V[key] = JsonSerializer.Serialize(value);
    public static void Remove(string key) { V.Remove(key); Save(); }
    public static void Save() => System.IO.File.WriteAllText(File, JsonSerializer.Serialize(V));
    /// <summary>Forgets the cached values so the next read loads the file again.</summary>
    public static void Reload() => values = null;
}
