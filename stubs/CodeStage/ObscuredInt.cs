// Stand-in for CodeStage Anti-Cheat Toolkit: ObscuredInt, an int kept XOR-encrypted in memory with its own key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Unlike the toolkit's ObscuredInt, this stub keeps no decoy value, so there is nothing for a
    /// cheating detector to check.
    /// </summary>
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>, IFormattable
    {
        public int currentCryptoKey;
        public int hiddenValue;

        private ObscuredInt(int value)
        {
            currentCryptoKey = Random.Shared.Next(1, int.MaxValue);
            hiddenValue = value ^ currentCryptoKey;
        }

        public int GetDecrypted() { return hiddenValue ^ currentCryptoKey; }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.GetDecrypted(); }
        public static ObscuredInt operator ++(ObscuredInt value) { return new ObscuredInt(value.GetDecrypted() + 1); }
        public static ObscuredInt operator --(ObscuredInt value) { return new ObscuredInt(value.GetDecrypted() - 1); }

        public override bool Equals(object obj) { return obj is ObscuredInt && Equals((ObscuredInt)obj); }
        public bool Equals(ObscuredInt other) { return GetDecrypted() == other.GetDecrypted(); }
        public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
        public override string ToString() { return GetDecrypted().ToString(); }
        public string ToString(string format) { return GetDecrypted().ToString(format); }
        public string ToString(string format, IFormatProvider provider) { return GetDecrypted().ToString(format, provider); }
    }
}
