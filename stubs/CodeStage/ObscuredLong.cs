// Stand-in for CodeStage Anti-Cheat Toolkit: ObscuredLong, a long kept XOR-encrypted in memory with its own key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Unlike the toolkit's ObscuredLong, this stub keeps no decoy value, so there is nothing for a
    /// cheating detector to check.
    /// </summary>
    [Serializable]
    public struct ObscuredLong : IEquatable<ObscuredLong>, IFormattable
    {
        public long currentCryptoKey;
        public long hiddenValue;

        private ObscuredLong(long value)
        {
            currentCryptoKey = Random.Shared.NextInt64(1, long.MaxValue);
            hiddenValue = value ^ currentCryptoKey;
        }

        public long GetDecrypted() { return hiddenValue ^ currentCryptoKey; }

        public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
        public static implicit operator long(ObscuredLong value) { return value.GetDecrypted(); }
        public static ObscuredLong operator ++(ObscuredLong value) { return new ObscuredLong(value.GetDecrypted() + 1); }
        public static ObscuredLong operator --(ObscuredLong value) { return new ObscuredLong(value.GetDecrypted() - 1); }

        public override bool Equals(object obj) { return obj is ObscuredLong && Equals((ObscuredLong)obj); }
        public bool Equals(ObscuredLong other) { return GetDecrypted() == other.GetDecrypted(); }
        public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
        public override string ToString() { return GetDecrypted().ToString(); }
        public string ToString(string format) { return GetDecrypted().ToString(format); }
        public string ToString(string format, IFormatProvider provider) { return GetDecrypted().ToString(format, provider); }
    }
}
