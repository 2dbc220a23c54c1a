using UnityEngine;

/// <summary>
/// The player's saved values, kept in PlayerPrefs.
/// </summary>
public static class GamePlayerPrefs
{
    public static string loadCustomPlayerData(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static void saveCustomPlayerData(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }
}
