// Stand-in for Easy Save 3 (ES3): keys and their values kept in JSON files, by default under
// Application.persistentDataPath; a relative file path is read from there, as ES3 does.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class ES3
{
    static string FullPath(string filePath) => Path.Combine(Application.persistentDataPath, filePath);

    static Dictionary<string, JToken> Read(string filePath)
    {
        string path = FullPath(filePath);
        if (!File.Exists(path)) throw new FileNotFoundException("File \"" + path + "\" could not be found.");
        return JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(path));
    }

    /// <summary>Stores the value under the key in the file, keeping the file's other keys.</summary>
    public static void Save<T>(string key, T value, string filePath)
    {
        var keys = File.Exists(FullPath(filePath)) ? Read(filePath) : new Dictionary<string, JToken>();
        keys[key] = JToken.FromObject(value);
        Directory.CreateDirectory(Path.GetDirectoryName(FullPath(filePath)));
        File.WriteAllText(FullPath(filePath), JsonConvert.SerializeObject(keys));
    }

    /// <summary>The value stored under the key; a missing file or key throws, as in ES3.</summary>
    public static T Load<T>(string key, string filePath)
    {
        if (!Read(filePath).TryGetValue(key, out JToken value))
            throw new KeyNotFoundException("Key \"" + key + "\" was not found in file \"" + filePath + "\".");
        return value.ToObject<T>();
    }

    public static bool KeyExists(string key, string filePath) => File.Exists(FullPath(filePath)) && Read(filePath).ContainsKey(key);
}
