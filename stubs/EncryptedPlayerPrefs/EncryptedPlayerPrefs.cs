// Stand-in for EncryptedPlayerPrefs (Unify community script): PlayerPrefs values stored AES-encrypted with one of the keys.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class EncryptedPlayerPrefs
{
    private const string privateKey = "s7Ia1tBa5OpSo8Mh";

    public static string[] keys = { "D4fGx8Zq", "nP2vT6kJ", "Wm9yH3cR", "b7LsQ1eV", "Xt5uN8aF" };

    private static Aes CreateAes(int keyIndex)
    {
        Aes aes = Aes.Create();
        aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(privateKey + "_" + keys[keyIndex]));
        return aes;
    }

    /// <summary>
    /// Unlike the community script, which stores the plain value under the key with an MD5 check
    /// beside it, this stub stores only Base64 of the IV followed by the AES-CBC ciphertext of
    /// 'type:value', so a plain PlayerPrefs read of the key sees that text.
    /// </summary>
    private static void Save(string key, string type, string value)
    {
        int keyIndex = UnityEngine.Random.Range(0, keys.Length);
        using (Aes aes = CreateAes(keyIndex))
        {
            byte[] data = aes.EncryptCbc(Encoding.UTF8.GetBytes(type + ":" + value), aes.IV);
            byte[] stored = new byte[aes.IV.Length + data.Length];
            aes.IV.CopyTo(stored, 0);
            data.CopyTo(stored, aes.IV.Length);
            PlayerPrefs.SetString(key, Convert.ToBase64String(stored));
        }
        PlayerPrefs.SetInt(key + "_used_key", keyIndex);
    }

    private static string Load(string key, string type)
    {
        int keyIndex = PlayerPrefs.GetInt(key + "_used_key", -1);
        if (keyIndex < 0 || keyIndex >= keys.Length || !PlayerPrefs.HasKey(key)) return null;
        try
        {
            byte[] stored = Convert.FromBase64String(PlayerPrefs.GetString(key));
            using (Aes aes = CreateAes(keyIndex))
            {
                string text = Encoding.UTF8.GetString(aes.DecryptCbc(stored.AsSpan(16), stored.AsSpan(0, 16)));
                return text.StartsWith(type + ":") ? text.Substring(type.Length + 1) : null;
            }
        }
        catch (Exception)
        {
            return null;
        }
    }

    public static void SetInt(string key, int value) { Save(key, "int", value.ToString(CultureInfo.InvariantCulture)); }

    public static void SetFloat(string key, float value) { Save(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }

    public static void SetString(string key, string value) { Save(key, "string", value); }

    public static int GetInt(string key, int defaultValue = 0)
    {
        int value;
        return int.TryParse(Load(key, "int"), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    public static float GetFloat(string key, float defaultValue = 0f)
    {
        float value;
        return float.TryParse(Load(key, "float"), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    public static string GetString(string key, string defaultValue = "")
    {
        return Load(key, "string") ?? defaultValue;
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
        PlayerPrefs.DeleteKey(key + "_used_key");
    }
}
