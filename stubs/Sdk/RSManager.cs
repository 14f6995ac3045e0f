// Stand-in for the runtime serialization plug-in's RSManager: values kept by key as JSON in
// rsmanager.json under persistentDataPath; Save writes the file.
using System.Text.Json;
using UnityEngine;

public static class RSManager
{
    static readonly JsonFileValues kept = new JsonFileValues("rsmanager.json");
    public static bool ContainsKey(string key) => kept.Values.ContainsKey(key);
    public static T Deserialize<T>(string key, T defaultValue) => kept.Values.TryGetValue(key, out var s) ? JsonSerializer.Deserialize<T>(s) : defaultValue;
    public static void Serialize<T>(T value, string key) => kept.Values[key] = JsonSerializer.Serialize(value);
    public static void Remove(string key) { kept.Values.Remove(key); Save(); }
    public static void Save() => kept.Save();
    /// <summary>Forgets the cached values so the next read loads the file again.</summary>
    public static void Reload() => kept.Reload();
}
