// Stand-in for CodeStage Anti-Cheat Toolkit: ObscuredString, a string kept XOR-encrypted in memory with its own key.
using System;
using System.Text;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Unlike the toolkit's ObscuredString, this stub keeps no decoy value and reports nothing to a
    /// cheating detector.
    /// </summary>
    [Serializable]
    public sealed class ObscuredString : IEquatable<ObscuredString>
    {
        public string currentCryptoKey;
        public string hiddenValue;

        public ObscuredString() { }

        private ObscuredString(string value)
        {
            StringBuilder key = new StringBuilder();
            for (int i = 0; i < 8; i++)
                key.Append((char)Random.Shared.Next('A', 'Z' + 1));
            currentCryptoKey = key.ToString();
            hiddenValue = Xor(value, currentCryptoKey);
        }

        private static string Xor(string value, string key)
        {
            char[] chars = value.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
                chars[i] = (char)(chars[i] ^ key[i % key.Length]);
            return new string(chars);
        }

        public string GetDecrypted() { return hiddenValue == null ? null : Xor(hiddenValue, currentCryptoKey); }

        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
        public static implicit operator string(ObscuredString value) { return ReferenceEquals(value, null) ? null : value.GetDecrypted(); }

        public static bool operator ==(ObscuredString a, ObscuredString b) { return (string)a == (string)b; }
        public static bool operator !=(ObscuredString a, ObscuredString b) { return (string)a != (string)b; }
        public static bool operator ==(ObscuredString a, string b) { return (string)a == b; }
        public static bool operator !=(ObscuredString a, string b) { return (string)a != b; }
        public static bool operator ==(string a, ObscuredString b) { return a == (string)b; }
        public static bool operator !=(string a, ObscuredString b) { return a != (string)b; }

        public override bool Equals(object obj) { return obj is ObscuredString ? Equals((ObscuredString)obj) : obj is string && (string)obj == GetDecrypted(); }
        public bool Equals(ObscuredString other) { return !ReferenceEquals(other, null) && GetDecrypted() == other.GetDecrypted(); }
        public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
        public override string ToString() { return GetDecrypted(); }
    }
}
