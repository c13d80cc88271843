// Replacement of the PlayerPrefsX helper (own code): bool arrays kept in PlayerPrefs as a string of 0s and 1s.
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX
{
    /// <summary>The saved array, or size copies of defaultValue when nothing is saved.</summary>
    public static bool[] GetBoolArray(string key, bool defaultValue, int defaultSize) =>
        PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key).Select(c => c == '1').ToArray() : Enumerable.Repeat(defaultValue, defaultSize).ToArray();

    public static void SetBoolArray(string key, bool[] boolArray) =>
        PlayerPrefs.SetString(key, string.Concat(boolArray.Select(b => b ? '1' : '0')));
}
