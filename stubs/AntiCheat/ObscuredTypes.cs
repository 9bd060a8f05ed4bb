// Stands in for the Anti-Cheat Toolkit's obscured value types (CodeStage.AntiCheat.ObscuredTypes).
// Plain local replacement: each struct just holds the value, with no encryption.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt
    {
        private int value;
        private ObscuredInt(int value) { this.value = value; }
        public static implicit operator ObscuredInt(int v) => new ObscuredInt(v);
        public static implicit operator int(ObscuredInt o) => o.value;
        public static ObscuredInt operator --(ObscuredInt o) => new ObscuredInt(o.value - 1);
        public override string ToString() => value.ToString();
    }

    [Serializable]
    public struct ObscuredLong
    {
        private long value;
        private ObscuredLong(long value) { this.value = value; }
        public static implicit operator ObscuredLong(long v) => new ObscuredLong(v);
        public static implicit operator long(ObscuredLong o) => o.value;
        public override string ToString() => value.ToString();
    }

    [Serializable]
    public struct ObscuredBool
    {
        private bool value;
        private ObscuredBool(bool value) { this.value = value; }
        public static implicit operator ObscuredBool(bool v) => new ObscuredBool(v);
        public static implicit operator bool(ObscuredBool o) => o.value;
        public override string ToString() => value.ToString();
    }
}
