using System;
using UnityEngine;

public static class GameUtils
{
    /// <summary>
    /// True when at least the given seconds have passed since the time saved under the key, or none
    /// is saved; then, when save is set, now is saved under the key.
    /// </summary>
    public static bool IsActionAvailable(string key, int seconds, bool save)
    {
        bool available = !PlayerPrefs.HasKey(key)
                         || DateTime.Now - new DateTime(long.Parse(PlayerPrefs.GetString(key))) >= TimeSpan.FromSeconds(seconds);

        if (available && save)
        {
            PlayerPrefs.SetString(key, DateTime.Now.Ticks.ToString());
            PlayerPrefs.Save();
        }

        return available;
    }
}
