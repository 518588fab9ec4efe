// Stand-in for Windows.Data.Json: a JSON tree parsed and written with System.Text.Json. As in WinRT,
// GetNamedX(name, default) gives the default for a missing name, GetNamedArray/GetNamedObject(name)
// throw for it, and a value of another type throws.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace Windows.Data.Json
{
    public enum JsonValueType { Null, Boolean, Number, String, Array, Object }

    public interface IJsonValue
    {
        JsonValueType ValueType { get; }
        string GetString();
        double GetNumber();
        bool GetBoolean();
        JsonArray GetArray();
        JsonObject GetObject();
        string Stringify();
    }

    public abstract class JsonNodeBase : IJsonValue
    {
        public abstract JsonValueType ValueType { get; }
        public virtual string GetString() { throw new InvalidOperationException("Not a string"); }
        public virtual double GetNumber() { throw new InvalidOperationException("Not a number"); }
        public virtual bool GetBoolean() { throw new InvalidOperationException("Not a boolean"); }
        public virtual JsonArray GetArray() { throw new InvalidOperationException("Not an array"); }
        public virtual JsonObject GetObject() { throw new InvalidOperationException("Not an object"); }

        public string Stringify()
        {
            using (var ms = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(ms)) { Write(w); }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        internal abstract void Write(Utf8JsonWriter w);

        internal static IJsonValue From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var o = new JsonObject();
                    foreach (var p in e.EnumerateObject()) o[p.Name] = From(p.Value);
                    return o;
                case JsonValueKind.Array:
                    var a = new JsonArray();
                    foreach (var i in e.EnumerateArray()) a.Add(From(i));
                    return a;
                case JsonValueKind.String: return JsonValue.CreateStringValue(e.GetString());
                case JsonValueKind.Number: return JsonValue.CreateNumberValue(e.GetDouble());
                case JsonValueKind.True: return JsonValue.CreateBooleanValue(true);
                case JsonValueKind.False: return JsonValue.CreateBooleanValue(false);
                default: return JsonValue.CreateNullValue();
            }
        }

        internal static void WriteValue(Utf8JsonWriter w, IJsonValue v) { ((JsonNodeBase)v).Write(w); }
    }

    public sealed class JsonValue : JsonNodeBase
    {
        private readonly JsonValueType type;
        private readonly object value;
        private JsonValue(JsonValueType type, object value) { this.type = type; this.value = value; }

        public override JsonValueType ValueType { get { return type; } }
        public static JsonValue CreateStringValue(string input) { return new JsonValue(JsonValueType.String, input); }
        public static JsonValue CreateNumberValue(double input) { return new JsonValue(JsonValueType.Number, input); }
        public static JsonValue CreateBooleanValue(bool input) { return new JsonValue(JsonValueType.Boolean, input); }
        public static JsonValue CreateNullValue() { return new JsonValue(JsonValueType.Null, null); }

        public override string GetString() { return type == JsonValueType.String ? (string)value : base.GetString(); }
        public override double GetNumber() { return type == JsonValueType.Number ? (double)value : base.GetNumber(); }
        public override bool GetBoolean() { return type == JsonValueType.Boolean ? (bool)value : base.GetBoolean(); }

        internal override void Write(Utf8JsonWriter w)
        {
            switch (type)
            {
                case JsonValueType.String: w.WriteStringValue((string)value); break;
                case JsonValueType.Number: w.WriteRawValue(((double)value).ToString("R", CultureInfo.InvariantCulture)); break;
                case JsonValueType.Boolean: w.WriteBooleanValue((bool)value); break;
                default: w.WriteNullValue(); break;
            }
        }
    }

    public sealed class JsonArray : JsonNodeBase, IEnumerable<IJsonValue>
    {
        private readonly List<IJsonValue> items = new List<IJsonValue>();
        public override JsonValueType ValueType { get { return JsonValueType.Array; } }
        public override JsonArray GetArray() { return this; }
        public void Add(IJsonValue value) { items.Add(value); }
        public int Count { get { return items.Count; } }
        public IEnumerator<IJsonValue> GetEnumerator() { return items.GetEnumerator(); }
        global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator() { return items.GetEnumerator(); }

        internal override void Write(Utf8JsonWriter w)
        {
            w.WriteStartArray();
            foreach (var i in items) WriteValue(w, i);
            w.WriteEndArray();
        }
    }

    public sealed class JsonObject : JsonNodeBase, IEnumerable<KeyValuePair<string, IJsonValue>>
    {
        private readonly Dictionary<string, IJsonValue> members = new Dictionary<string, IJsonValue>();
        public override JsonValueType ValueType { get { return JsonValueType.Object; } }
        public override JsonObject GetObject() { return this; }

        public IJsonValue this[string key]
        {
            get { return members[key]; }
            set { members[key] = value; }
        }

        public IEnumerator<KeyValuePair<string, IJsonValue>> GetEnumerator() { return members.GetEnumerator(); }
        global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator() { return members.GetEnumerator(); }

        /// <summary>Throws when the text is not a JSON object.</summary>
        public static JsonObject Parse(string input)
        {
            // Malformed text throws System.Text.Json's JsonException here, and text whose root is
            // not an object throws InvalidOperationException, whereas WinRT's JsonObject.Parse
            // reports failures as an exception carrying an HRESULT.
            using (var doc = JsonDocument.Parse(input))
            {
                return From(doc.RootElement).GetObject();
            }
        }

        public string GetNamedString(string name, string defaultValue) { return members.ContainsKey(name) ? members[name].GetString() : defaultValue; }
        public double GetNamedNumber(string name, double defaultValue) { return members.ContainsKey(name) ? members[name].GetNumber() : defaultValue; }
        public bool GetNamedBoolean(string name, bool defaultValue) { return members.ContainsKey(name) ? members[name].GetBoolean() : defaultValue; }
        public JsonArray GetNamedArray(string name) { return members[name].GetArray(); }
        public JsonArray GetNamedArray(string name, JsonArray defaultValue) { return members.ContainsKey(name) ? members[name].GetArray() : defaultValue; }
        public JsonObject GetNamedObject(string name) { return members[name].GetObject(); }

        internal override void Write(Utf8JsonWriter w)
        {
            w.WriteStartObject();
            foreach (var m in members)
            {
                w.WritePropertyName(m.Key);
                WriteValue(w, m.Value);
            }
            w.WriteEndObject();
        }
    }
}
