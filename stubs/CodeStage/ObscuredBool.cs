// Stand-in for CodeStage Anti-Cheat Toolkit: ObscuredBool, a bool kept XOR-encrypted in memory with its own key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Unlike the toolkit's ObscuredBool, this stub keeps no decoy value and reports nothing to a
    /// cheating detector.
    /// </summary>
    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        public byte currentCryptoKey;
        public int hiddenValue;

        private ObscuredBool(bool value)
        {
            currentCryptoKey = (byte)Random.Shared.Next(1, 256);
            hiddenValue = (value ? 213 : 181) ^ currentCryptoKey;
        }

        public bool GetDecrypted() { return (hiddenValue ^ currentCryptoKey) == 213; }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value.GetDecrypted(); }

        public override bool Equals(object obj) { return obj is ObscuredBool && Equals((ObscuredBool)obj); }
        public bool Equals(ObscuredBool other) { return GetDecrypted() == other.GetDecrypted(); }
        public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
        public override string ToString() { return GetDecrypted().ToString(); }
    }
}
