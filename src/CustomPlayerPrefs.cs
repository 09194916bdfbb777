/*
 * Passes each int, float and string read and write, and each key deletion, straight to Unity's
 * PlayerPrefs. This gives the game one static entry point for saved values.
 */
using UnityEngine;
public class CustomPlayerPrefs
{
    public static void SetInt(string key, int i)
    {
        PlayerPrefs.SetInt(key, i);
    }

    /// <summary>
    /// The second argument is the value returned when the key is absent.
    /// </summary>
    public static int GetInt(string key, int i)
    {
        return PlayerPrefs.GetInt(key, i);
    }
    /// <summary>
    /// Without a default, a missing key reads as 0, as 0f in GetFloat and as an empty string in
    /// GetString.
    /// </summary>
    public static int GetInt(string key)
    {
        return PlayerPrefs.GetInt(key);
    }
    public static void SetFloat(string key, float f)
    {
        PlayerPrefs.SetFloat(key, f);
    }

    public static float GetFloat(string key, float f)
    {
        return PlayerPrefs.GetFloat(key, f);
    }
    public static float GetFloat(string key)
    {
        return PlayerPrefs.GetFloat(key);
    }
    

    public static void SetString(string key, string s)
    {
        PlayerPrefs.SetString(key, s);
    }

    public static string GetString(string key, string s)
    {
        return PlayerPrefs.GetString(key, s);
    }

    public static string GetString(string key)
    {
        return PlayerPrefs.GetString(key);
    }

    public static void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }

    public static void DeleteKey(string s)
    {
        PlayerPrefs.DeleteKey(s);
    }
}
