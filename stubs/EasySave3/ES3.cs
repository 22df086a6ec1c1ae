// Stand-in for Easy Save 3, which no registry serves: keys and values kept as JSON in ES3.json in
// the application's data folder, written on every save.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class ES3
{
    static Dictionary<string, string> data;
    static string loadedFrom;

    static string File => Path.Combine(Application.persistentDataPath, "ES3.json");

    static Dictionary<string, string> Data
    {
        get
        {
            if (loadedFrom != File)
            {
                loadedFrom = File;
                data = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>();
            }
            return data;
        }
    }

    public static bool KeyExists(string key) => Data.ContainsKey(key);

    public static void Save<T>(string key, T value)
    {
        Data[key] = JsonSerializer.Serialize(value);
        System.IO.File.WriteAllText(File, JsonSerializer.Serialize(data));
    }

    public static T Load<T>(string key, T defaultValue) => Data.TryGetValue(key, out var json) ? JsonSerializer.Deserialize<T>(json) : defaultValue;
}
