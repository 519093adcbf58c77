/*
 * Stores strings in PlayerPrefs under an MD5 hex name, with each value AES-CBC encrypted and
 * Base64 encoded; GetString reverses both steps.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
///     PlayerPrefs 에 키는 해시로, 값은 AES 로 암호화해서 저장한다.
/// </summary>
public static class SecurityPlayerPrefs
{
    private static readonly byte[] secretKey = SHA256.HashData(Encoding.UTF8.GetBytes("ArcheryChampion.SecurityPlayerPrefs"));

    private static string HashKey(string key)
    {
        // The same key gives the same hex name on every call, so SetString and GetString find the
        // same pref.
        return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(key)));
    }

    public static void SetString(string key, string value)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = secretKey;
            PlayerPrefs.SetString(HashKey(key), Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(value), new byte[16])));
        }
    }

    public static string GetString(string key, string defaultValue)
    {
        string value = PlayerPrefs.GetString(HashKey(key), string.Empty);

        // A missing pref reads as empty and returns defaultValue without decrypting.
        if (value == string.Empty)
            return defaultValue;

        try
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = secretKey;
                // Bad Base64 or bad padding throws, and the catch turns that into defaultValue.
                return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(value), new byte[16]));
            }
        }
        catch (Exception)
        {
            // 변조되었거나 깨진 값
            return defaultValue;
        }
    }
}
