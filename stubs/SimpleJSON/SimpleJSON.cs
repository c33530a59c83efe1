// Stand-in for the SimpleJSON library: a small JSON node tree (objects, arrays, strings, numbers, bools, null)
// read and written with System.Text.Json. Only the members the game's scripts call: JSON.Parse / JSONNode.Parse,
// the string and int indexers, Count, Value, AsInt, AsBool, the string/int conversions and ToString() as JSON.
// As in SimpleJSON, a missing key or index gives a null node whose Value is "" and AsInt 0, never a C# null.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
    /// <summary>
    /// Builds a tree of JSONObject, JSONArray, JSONString, JSONNumber, JSONBool and one shared
    /// JSONNull from text parsed by System.Text.Json, and writes it back through a Utf8JsonWriter
    /// in ToString. JSON.Parse passes straight to JSONNode.Parse, which recurses over the
    /// document's elements; strings and numbers are copied out, so the tree outlives the disposed
    /// JsonDocument. Base JSONNode members return empty defaults, and each node type overrides only
    /// those it holds data for.
    /// </summary>
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }

    public abstract class JSONNode
    {
        public virtual JSONNode this[string aKey]
        {
            get { return JSONNull.Instance; }
            set { }
        }

        public virtual JSONNode this[int aIndex]
        {
            get { return JSONNull.Instance; }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        public virtual string Value
        {
            get { return string.Empty; }
        }

        public virtual int AsInt
        {
            get
            {
                double result;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                {
                    return (int)result;
                }
                return 0;
            }
        }

        public virtual bool AsBool
        {
            get
            {
                bool result;
                // A Value that is neither "true" nor "false" gives false here, while SimpleJSON
                // returns true for any non-empty Value, so a JSONString such as "yes" reads
                // differently.
                return bool.TryParse(Value, out result) && result;
            }
        }

        public static JSONNode Parse(string aJSON)
        {
            JsonDocumentOptions options = new JsonDocumentOptions
            {
                AllowTrailingCommas = true,
                CommentHandling = JsonCommentHandling.Skip
            };
            using (JsonDocument document = JsonDocument.Parse(aJSON, options))
            {
                return FromElement(document.RootElement);
            }
        }

        private static JSONNode FromElement(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONObject obj = new JSONObject();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        obj[property.Name] = FromElement(property.Value);
                    }
                    return obj;
                case JsonValueKind.Array:
                    JSONArray array = new JSONArray();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        array.Add(FromElement(item));
                    }
                    return array;
                case JsonValueKind.String:
                    return new JSONString(element.GetString());
                case JsonValueKind.Number:
                    return new JSONNumber(element.GetDouble());
                case JsonValueKind.True:
                    return new JSONBool(true);
                case JsonValueKind.False:
                    return new JSONBool(false);
                default:
                    return JSONNull.Instance;
            }
        }

        internal abstract void Write(Utf8JsonWriter writer);

        public override string ToString()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                JsonWriterOptions options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
                {
                    Write(writer);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static implicit operator JSONNode(string s)
        {
            if (s == null)
            {
                return JSONNull.Instance;
            }
            return new JSONString(s);
        }

        public static implicit operator JSONNode(int n)
        {
            return new JSONNumber(n);
        }

        public static implicit operator string(JSONNode d)
        {
            if (d == null || d is JSONNull)
            {
                return null;
            }
            return d.Value;
        }
    }

    public class JSONObject : JSONNode
    {
        private readonly Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode node;
                if (dict.TryGetValue(aKey, out node))
                {
                    return node;
                }
                // A missing key gives the shared JSONNull, and this stub defines no == for
                // JSONNode, so node["x"] == null is false here, unlike SimpleJSON, where a missing
                // key's node compares equal to null.
                return JSONNull.Instance;
            }
            set
            {
                dict[aKey] = value ?? JSONNull.Instance;
            }
        }

        public override int Count
        {
            get { return dict.Count; }
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteStartObject();
            foreach (KeyValuePair<string, JSONNode> pair in dict)
            {
                writer.WritePropertyName(pair.Key);
                pair.Value.Write(writer);
            }
            writer.WriteEndObject();
        }
    }

    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> list = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= list.Count)
                {
                    return JSONNull.Instance;
                }
                return list[aIndex];
            }
        }

        public override int Count
        {
            get { return list.Count; }
        }

        internal void Add(JSONNode aItem)
        {
            list.Add(aItem ?? JSONNull.Instance);
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteStartArray();
            foreach (JSONNode item in list)
            {
                item.Write(writer);
            }
            writer.WriteEndArray();
        }
    }

    public class JSONString : JSONNode
    {
        private readonly string data;

        public JSONString(string aData)
        {
            data = aData;
        }

        public override string Value
        {
            get { return data; }
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteStringValue(data);
        }
    }

    public class JSONNumber : JSONNode
    {
        private readonly double data;

        public JSONNumber(double aData)
        {
            data = aData;
        }

        public override string Value
        {
            get { return data.ToString("R", CultureInfo.InvariantCulture); }
        }

        public override int AsInt
        {
            get { return (int)data; }
        }

        public override bool AsBool
        {
            get { return data != 0; }
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteNumberValue(data);
        }
    }

    public class JSONBool : JSONNode
    {
        private readonly bool data;

        public JSONBool(bool aData)
        {
            data = aData;
        }

        public override string Value
        {
            get { return data ? "true" : "false"; }
        }

        public override bool AsBool
        {
            get { return data; }
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteBooleanValue(data);
        }
    }

    public class JSONNull : JSONNode
    {
        internal static readonly JSONNull Instance = new JSONNull();

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteNullValue();
        }
    }
}
