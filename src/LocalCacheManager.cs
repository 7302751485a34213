/*
 * Keeps values by string tag in a static in-memory dictionary, so they last only while the program
 * runs; saving an existing tag replaces its value.
 */
using UnityEngine;
using System.Collections.Generic;

public static class LocalCacheManager
{
    static Dictionary<string, object> dictionary = new Dictionary<string, object>();

    public static void Save(string tag, object value)
    {
        dictionary[tag] = value;
    }

    //保存されたデータがあればそれを、なければ引数のdefaultValueを返す
    public static T Load<T>(string tag, T defaultValue)
    {
        if (Exists(tag))
        {
            return Load<T>(tag);
        }
        return defaultValue;
    }

    public static T Load<T>(string tag)
    {
        // Throws KeyNotFoundException for an unknown tag and InvalidCastException if the stored
        // value is not a T.
        return (T)dictionary[tag];
    }

    public static bool Exists(string tag)
    {
        return dictionary.ContainsKey(tag);
    }

    public static bool Remove(string tag)
    {
        return dictionary.Remove(tag);
    }

    public static void Clear()
    {
        dictionary.Clear();
    }
}
