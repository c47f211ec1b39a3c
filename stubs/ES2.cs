// Replacement for the saving library the game uses (ES2), written from its callers. An identifier is
// "key", "file?tag=t", "file.bytes?savelocation=resources&tag=t" or a path with "?tag=t". Plain names
// live in Application.persistentDataPath, savelocation=resources reads the game's Resources folder
// (Application.dataPath + "/Resources"), a path is a file. A file holds tagged entries (no tag: one
// default entry) as plain JSON. Loading what isn't there throws.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public static class ES2
{
    static (string file, string tag) Parse(string identifier)
    {
        string[] parts = identifier.Split('?');
        var options = parts.Length > 1 ? parts[1].Split('&').Select(o => o.Split('=')).ToDictionary(o => o[0], o => o[1]) : new Dictionary<string, string>();
        string folder = options.TryGetValue("savelocation", out var at) && at == "resources" ? Application.dataPath + "/Resources" : Application.persistentDataPath;
        return (Path.Combine(folder, parts[0]), options.TryGetValue("tag", out var tag) ? tag : string.Empty);
    }

    static JsonObject Read(string file) => File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)).AsObject() : new JsonObject();

    static JsonNode Entry(string identifier)
    {
        var (file, tag) = Parse(identifier);
        return Read(file)[tag] ?? throw new IOException("ES2: nothing saved at " + identifier);
    }

    static void Write(string identifier, JsonNode value)
    {
        var (file, tag) = Parse(identifier);
        var all = Read(file);
        all[tag] = value;
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, all.ToJsonString());
    }

    public static bool Exists(string identifier)
    {
        var (file, tag) = Parse(identifier);
        return Read(file).ContainsKey(tag);
    }

    public static void Save<T>(T value, string identifier) => Write(identifier, JsonSerializer.SerializeToNode(value));
    public static void Save<T>(List<T> value, string identifier) => Write(identifier, JsonSerializer.SerializeToNode(value));
    public static T Load<T>(string identifier) => Entry(identifier).Deserialize<T>();
    public static List<T> LoadList<T>(string identifier) => Entry(identifier).Deserialize<List<T>>();

    public static void Save2DArray<T>(T[,] value, string identifier) =>
        Save(Enumerable.Range(0, value.GetLength(0)).Select(i => Enumerable.Range(0, value.GetLength(1)).Select(j => value[i, j]).ToArray()).ToArray(), identifier);

    public static T[,] Load2DArray<T>(string identifier)
    {
        T[][] rows = Load<T[][]>(identifier);
        var result = new T[rows.Length, rows.Length > 0 ? rows[0].Length : 0];
        for (int i = 0; i < rows.Length; i++)
        {
            for (int j = 0; j < rows[i].Length; j++) result[i, j] = rows[i][j];
        }
        return result;
    }
}
