// Stands in for the Anti-Cheat Toolkit's obscured value types (CodeStage.AntiCheat.ObscuredTypes).
// Plain local replacement: each struct just holds the value, with no encryption.
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable, JsonConverter(typeof(ObscuredJson.Int))]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        private int value;
        private ObscuredInt(int value) { this.value = value; }
        public static implicit operator ObscuredInt(int v) => new ObscuredInt(v);
        public static implicit operator int(ObscuredInt o) => o.value;
        public static ObscuredInt operator ++(ObscuredInt o) => new ObscuredInt(o.value + 1);
        public static ObscuredInt operator --(ObscuredInt o) => new ObscuredInt(o.value - 1);
        public bool Equals(ObscuredInt other) => value == other.value;
        public override bool Equals(object obj) => obj is ObscuredInt o && Equals(o);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
    }

    [Serializable, JsonConverter(typeof(ObscuredJson.Long))]
    public struct ObscuredLong : IEquatable<ObscuredLong>
    {
        private long value;
        private ObscuredLong(long value) { this.value = value; }
        public static implicit operator ObscuredLong(long v) => new ObscuredLong(v);
        public static implicit operator long(ObscuredLong o) => o.value;
        public static ObscuredLong operator ++(ObscuredLong o) => new ObscuredLong(o.value + 1);
        public static ObscuredLong operator --(ObscuredLong o) => new ObscuredLong(o.value - 1);
        public bool Equals(ObscuredLong other) => value == other.value;
        public override bool Equals(object obj) => obj is ObscuredLong o && Equals(o);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
    }

    [Serializable, JsonConverter(typeof(ObscuredJson.Float))]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>
    {
        private float value;
        private ObscuredFloat(float value) { this.value = value; }
        public static implicit operator ObscuredFloat(float v) => new ObscuredFloat(v);
        public static implicit operator float(ObscuredFloat o) => o.value;
        public bool Equals(ObscuredFloat other) => value.Equals(other.value);
        public override bool Equals(object obj) => obj is ObscuredFloat o && Equals(o);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
    }

    [Serializable, JsonConverter(typeof(ObscuredJson.Bool))]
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

    /// <summary>Writes an obscured value to JSON as its plain value, so JsonUtility keeps it.</summary>
    internal abstract class ObscuredJson<TO, TV> : JsonConverter<TO>
    {
        private readonly Func<TO, TV> get;
        private readonly Func<TV, TO> make;
        protected ObscuredJson(Func<TO, TV> get, Func<TV, TO> make) { this.get = get; this.make = make; }
        public override TO Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            => make(JsonSerializer.Deserialize<TV>(ref reader, options));
        public override void Write(Utf8JsonWriter writer, TO value, JsonSerializerOptions options)
            => JsonSerializer.Serialize(writer, get(value), options);
    }

    internal static class ObscuredJson
    {
        internal sealed class Int : ObscuredJson<ObscuredInt, int> { public Int() : base(o => o, v => v) { } }
        internal sealed class Long : ObscuredJson<ObscuredLong, long> { public Long() : base(o => o, v => v) { } }
        internal sealed class Float : ObscuredJson<ObscuredFloat, float> { public Float() : base(o => o, v => v) { } }
        internal sealed class Bool : ObscuredJson<ObscuredBool, bool> { public Bool() : base(o => o, v => v) { } }
    }
}
