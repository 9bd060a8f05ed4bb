// Stands in for the Anti-Cheat Toolkit's obscured value types (CodeStage.AntiCheat.ObscuredTypes).
// Plain local replacement: each struct just holds the value, with no encryption.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        private int value;
        private ObscuredInt(int value) { this.value = value; }
        public static implicit operator ObscuredInt(int v) => new ObscuredInt(v);
        public static implicit operator int(ObscuredInt o) => o.value;
        public static ObscuredInt operator --(ObscuredInt o) => new ObscuredInt(o.value - 1);
        public bool Equals(ObscuredInt other) => value == other.value;
        public override bool Equals(object obj) => obj is ObscuredInt o && Equals(o);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
    }

    [Serializable]
    public struct ObscuredLong : IEquatable<ObscuredLong>
    {
        private long value;
        private ObscuredLong(long value) { this.value = value; }
        public static implicit operator ObscuredLong(long v) => new ObscuredLong(v);
        public static implicit operator long(ObscuredLong o) => o.value;
        public bool Equals(ObscuredLong other) => value == other.value;
        public override bool Equals(object obj) => obj is ObscuredLong o && Equals(o);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
    }

    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        private bool value;
        private ObscuredBool(bool value) { this.value = value; }
        public static implicit operator ObscuredBool(bool v) => new ObscuredBool(v);
        public static implicit operator bool(ObscuredBool o) => o.value;
        public bool Equals(ObscuredBool other) => value == other.value;
        public override bool Equals(object obj) => obj is ObscuredBool o && Equals(o);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
    }
}
