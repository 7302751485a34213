// Stand-in for the Easy Save 2 plug-in (ES2): real file storage. An identifier such as
// "SaveData?tag=StageState_Numbering3" names the file "SaveData" under
// Application.persistentDataPath and a tag in it. The file holds one line per tag:
// tag, a tab, then the value written with the invariant culture (enums by name) and URL-escaped.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

/// <summary>
/// Each call reads the whole file into a tag-to-text dictionary, so nothing is cached between
/// calls; Save rewrites every line after changing one entry, Delete rewrites only when a tag was
/// removed, and Load turns the text back into T with Enum.Parse or Convert.ChangeType.
/// </summary>
public static class ES2
{
    public static void Save<T>(T value, string identifier)
    {
        string path, tag;
        Split(identifier, out path, out tag);
        var data = Read(path);
        data[tag] = System.Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
        Write(path, data);
    }

    public static T Load<T>(string identifier)
    {
        string path, tag, text;
        Split(identifier, out path, out tag);
        if (!Read(path).TryGetValue(tag, out text))
            throw new KeyNotFoundException("ES2: nothing saved as " + identifier);
        var type = typeof(T);
        if (type.IsEnum) return (T)System.Enum.Parse(type, text);
        if (type == typeof(object)) return (T)(object)text;
        return (T)System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    public static bool Exists(string identifier)
    {
        string path, tag;
        Split(identifier, out path, out tag);
        return Read(path).ContainsKey(tag);
    }

    public static void Delete(string identifier)
    {
        string path, tag;
        Split(identifier, out path, out tag);
        var data = Read(path);
        if (data.Remove(tag)) Write(path, data);
    }

    static void Split(string identifier, out string path, out string tag)
    {
        int q = identifier.IndexOf("?tag=", System.StringComparison.Ordinal);
        string file = identifier.Substring(0, q);
        tag = identifier.Substring(q + 5);
        path = Path.Combine(UnityEngine.Application.persistentDataPath, file);
    }

    static Dictionary<string, string> Read(string path)
    {
        var data = new Dictionary<string, string>();
        if (!File.Exists(path)) return data;
        foreach (var line in File.ReadAllLines(path))
        {
            int tab = line.IndexOf('\t');
            if (tab > 0) data[line.Substring(0, tab)] = System.Uri.UnescapeDataString(line.Substring(tab + 1));
        }
        return data;
    }

    static void Write(string path, Dictionary<string, string> data)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
        var lines = new List<string>();
        foreach (var pair in data) lines.Add(pair.Key + "\t" + System.Uri.EscapeDataString(pair.Value));
        File.WriteAllLines(path, lines);
    }
}
