/*
 * Wraps PlayerPrefs so that both key names and values are stored encrypted through SafeSaveUtil.
 * Every type is saved as a string and parsed back on read. Lookup by key works only because
 * encrypting the same name always gives the same stored name.
 */
using System;
using UnityEngine;

public static class RbPlayerPrefs
{
    private static string GetEncodedText(string text)
    {
        return SafeSaveUtil.SetString(text);
    }

    private static string GetDecodedText(string text)
    {
        return SafeSaveUtil.GetString(text);
    }

    /// <summary>
    /// Plain Base64 with no encryption, so text encoded this way can't be read back by
    /// GetDecodedText.
    /// </summary>
    private static string GetEncodedTextOld(string text)
    {
        var bytes = System.Text.Encoding.UTF8.GetBytes(text);
        var encodedData = Convert.ToBase64String(bytes);
        return encodedData;
    }

    private static string GetDecodedTextOld(string text)
    {
        var encodedData = Convert.FromBase64String(text);
        var decodedText = System.Text.Encoding.UTF8.GetString(encodedData);
        return decodedText;
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(RbPlayerPrefs.GetEncodedText(key));
    }

    public static int GetInt(string key)
    {
        var decodedText = RbPlayerPrefs.GetDecodedText(PlayerPrefs.GetString(RbPlayerPrefs.GetEncodedText(key)));
        // Numbers go through ToString and Convert with the current culture, so values round-trip
        // only while the culture stays the same; GetLong and GetFloat follow the same rule.
        return Convert.ToInt32(decodedText);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetString(RbPlayerPrefs.GetEncodedText(key), RbPlayerPrefs.GetEncodedText(value.ToString()));
    }

    public static long GetLong(string key)
    {
        var decodedText = RbPlayerPrefs.GetDecodedText(PlayerPrefs.GetString(RbPlayerPrefs.GetEncodedText(key)));
        return Convert.ToInt64(decodedText);
    }

    public static void SetLong(string key, long value)
    {
        PlayerPrefs.SetString(RbPlayerPrefs.GetEncodedText(key), RbPlayerPrefs.GetEncodedText(value.ToString()));
    }

    public static string GetString(string key)
    {
        return RbPlayerPrefs.GetDecodedText(PlayerPrefs.GetString(RbPlayerPrefs.GetEncodedText(key), string.Empty));
    }

    public static void SetString(string key, string value)
    {
        // Calling ToString on a null value throws, so a null string can't be stored.
        PlayerPrefs.SetString(RbPlayerPrefs.GetEncodedText(key), RbPlayerPrefs.GetEncodedText(value.ToString()));
    }

    public static float GetFloat(string key)
    {
        var decodedText = RbPlayerPrefs.GetDecodedText(PlayerPrefs.GetString(RbPlayerPrefs.GetEncodedText(key)));
        return (float)Convert.ToDouble(decodedText);
    }

    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetString(RbPlayerPrefs.GetEncodedText(key), RbPlayerPrefs.GetEncodedText(value.ToString()));
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(RbPlayerPrefs.GetEncodedText(key));
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Clears every PlayerPrefs entry, including entries not written through this class.
    /// </summary>
    public static void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }
}
