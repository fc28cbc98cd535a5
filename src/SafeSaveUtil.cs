/*
 * Encrypts strings to Base64 with AES under one fixed key, and decrypts them back.
 */
using System;
using UnityEngine;
using AESENC;

public static class SafeSaveUtil
{
    /// <summary>
    /// Everything already saved depends on this key; changing it makes that data unreadable.
    /// </summary>
    private static string key = "YOUR_32_CHAR_AES_KEY_PLACEHOLDER";

    public static string SetString(string value)
    {
        var bytes = System.Text.Encoding.UTF8.GetBytes(value);
        var encrypted = AES.AESEncrypt256(bytes, key);
        return Convert.ToBase64String(encrypted);
    }

    public static string GetString(string value)
    {
        return AES.AESDecrypt256(value, key);
    }
}
