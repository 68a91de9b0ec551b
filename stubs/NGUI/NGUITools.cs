// A small working replacement for NGUITools and Localization: AddChild instantiates a prefab under a
// parent, Destroy unparents and destroys, and Localization.Get reads the game's key table
// (Localization.csv, built into the game's assembly).
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject child = Object.Instantiate(prefab, parent.transform);
        child.transform.localPosition = Vector3.zero;
        child.transform.localRotation = Quaternion.identity;
        child.transform.localScale = Vector3.one;
        return child;
    }

    public static void Destroy(Object obj)
    {
        if (obj is GameObject gameObject)
        {
            gameObject.transform.parent = null;
        }
        Object.Destroy(obj);
    }
}

public static class Localization
{
    static Dictionary<string, string> table;

    /// <summary>The text of a key; the key itself when the table has none.</summary>
    public static string Get(string key)
    {
        if (table == null)
        {
            table = Load();
        }
        return key != null && table.TryGetValue(key, out string text) ? text : key;
    }

    // Lines of "KEY,Text"; the text runs to the end of the line and may hold commas.
    static Dictionary<string, string> Load()
    {
        Dictionary<string, string> loaded = new Dictionary<string, string>();
        Stream stream = typeof(Localization).Assembly.GetManifestResourceStream("Localization.csv");
        if (stream == null) return loaded;
        using (StreamReader reader = new StreamReader(stream))
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                int comma = line.IndexOf(',');
                if (comma > 0) loaded[line.Substring(0, comma)] = line.Substring(comma + 1).Replace("\\n", "\n");
            }
        }
        return loaded;
    }
}
