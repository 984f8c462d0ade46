/*
 * Saves values as JSON in <key>.json under the persistent data path. Load throws when the file is
 * missing, so check HasKey first.
 */
using System.IO;
using UnityEngine;

public static class SaveManager
{
    static string PathOf(string key) => Path.Combine(Application.persistentDataPath, $"{key}.json");

    public static bool HasKey(string key) => File.Exists(PathOf(key));

    public static void Save<T>(string key, T value) => File.WriteAllText(PathOf(key), JsonUtility.ToJson(value));

    public static T Load<T>(string key) => JsonUtility.FromJson<T>(File.ReadAllText(PathOf(key)));
}
