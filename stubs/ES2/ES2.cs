// Replaces Easy Save 2's ES2: "file?tag=name&..." keys, one JSON file per save path under Application.persistentDataPath (no encryption).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Each call re-reads the whole JSON file under one lock. Save rewrites the file, and Load throws
/// KeyNotFoundException for a missing tag. The ES2Settings argument is ignored here, whereas Easy
/// Save applies it.
/// </summary>
public static class ES2
{
    static readonly object fileLock = new object();

    public static bool Exists(string path) { return Exists(path, null); }

    public static bool Exists(string path, ES2Settings settings)
    {
        string file, tag;
        Split(path, out file, out tag);
        lock (fileLock) return Read(file).ContainsKey(tag);
    }

    public static T Load<T>(string path) { return Load<T>(path, null); }

    public static T Load<T>(string path, ES2Settings settings)
    {
        string file, tag;
        Split(path, out file, out tag);
        JToken value;
        lock (fileLock)
        {
            if (!Read(file).TryGetValue(tag, out value))
                throw new KeyNotFoundException("ES2: no data saved at " + path);
        }
        return value.ToObject<T>();
    }

    public static Queue<T> LoadQueue<T>(string path) { return Load<Queue<T>>(path, null); }

    public static void Save<T>(T value, string path) { Save(value, path, null); }

    public static void Save<T>(T value, string path, ES2Settings settings)
    {
        string file, tag;
        Split(path, out file, out tag);
        lock (fileLock)
        {
            var data = Read(file);
            data[tag] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
            var full = FullPath(file);
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            File.WriteAllText(full, data.ToString(Formatting.Indented));
        }
    }

    // "GameData.txt?tag=x&encrypt=true&..." -> file "GameData.txt", tag "x"; a key without a tag is its own tag.
    static void Split(string path, out string file, out string tag)
    {
        int q = path.IndexOf('?');
        file = q < 0 ? path : path.Substring(0, q);
        tag = file;
        if (q < 0) return;
        foreach (var part in path.Substring(q + 1).Split('&'))
        {
            int eq = part.IndexOf('=');
            if (eq > 0 && part.Substring(0, eq) == "tag") tag = System.Uri.UnescapeDataString(part.Substring(eq + 1));
        }
    }

    static string FullPath(string file)
    {
        return Path.Combine(Application.persistentDataPath, file);
    }

    static JObject Read(string file)
    {
        var full = FullPath(file);
        if (!File.Exists(full)) return new JObject();
        return JObject.Parse(File.ReadAllText(full));
    }
}
