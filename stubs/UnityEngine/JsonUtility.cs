// Stand-in for Unity's JsonUtility: Unity's serialization rules (public and [SerializeField] fields of
// [Serializable] types, no properties or UnityEngine objects), on System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        // Unity's serializer stops nesting at this depth.
        const int MaxDepth = 10;

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return default(T);
            }
            JsonDocument doc;
            try
            {
                doc = JsonDocument.Parse(json);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object)
                {
                    throw new ArgumentException("JSON must represent an object type.");
                }
                // A type deriving from UnityEngine.Object is built here like any other class.
                // Unity's FromJson throws ArgumentException for MonoBehaviour and ScriptableObject
                // types and needs FromJsonOverwrite on an existing instance.
                object result = NewInstance(typeof(T));
                Populate(result, doc.RootElement, 0);
                return (T)result;
            }
        }

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            JsonWriterOptions options = new JsonWriterOptions();
            options.Indented = prettyPrint;
            options.IndentSize = 4;
            options.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
            using (MemoryStream buffer = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(buffer, options))
                {
                    WriteObject(writer, obj, 0);
                }
                return Encoding.UTF8.GetString(buffer.ToArray());
            }
        }

        // The fields Unity serializes, base class fields first.
        static List<FieldInfo> Fields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && !IsEngineType(t); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            List<FieldInfo> fields = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    {
                        continue;
                    }
                    if (IsValueType(f.FieldType) || IsListType(f.FieldType))
                    {
                        fields.Add(f);
                    }
                }
            }
            return fields;
        }

        // The engine's own classes (MonoBehaviour, ScriptableObject...) add no fields of their own.
        static bool IsEngineType(Type t)
        {
            return t.Assembly == typeof(JsonUtility).Assembly && typeof(Object).IsAssignableFrom(t);
        }

        static bool IsValueType(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || IsSerializableObject(t);
        }

        static bool IsSerializableObject(Type t)
        {
            return !t.IsPrimitive && !t.IsEnum && !t.IsAbstract && !t.IsArray && t != typeof(string)
                && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static bool IsListType(Type t)
        {
            Type element = ElementType(t);
            return element != null && IsValueType(element);
        }

        // The element type of T[] or List<T>, else null.
        static Type ElementType(Type t)
        {
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                return t.GetElementType();
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return t.GetGenericArguments()[0];
            }
            return null;
        }

        static object NewInstance(Type t)
        {
            if (t.IsValueType)
            {
                return Activator.CreateInstance(t);
            }
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(t, true);
            }
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        static object EmptyList(Type t)
        {
            return t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t);
        }

        // Sets obj's fields from the JSON object; a missing nested object or list becomes an empty one.
        static void Populate(object obj, JsonElement json, int depth)
        {
            Dictionary<string, JsonElement> members = new Dictionary<string, JsonElement>();
            if (json.ValueKind == JsonValueKind.Object)
            {
                foreach (JsonProperty p in json.EnumerateObject())
                {
                    members[p.Name] = p.Value;
                }
            }
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                JsonElement value;
                bool found = members.TryGetValue(f.Name, out value);
                object current = f.GetValue(obj);
                object result;
                if (found && Read(f.FieldType, value, current, depth, out result))
                {
                    f.SetValue(obj, result);
                }
                else if (current == null && depth < MaxDepth && IsSerializableObject(f.FieldType))
                {
                    object empty = NewInstance(f.FieldType);
                    Populate(empty, default(JsonElement), depth + 1);
                    f.SetValue(obj, empty);
                }
                else if (current == null && IsListType(f.FieldType))
                {
                    f.SetValue(obj, EmptyList(f.FieldType));
                }
            }
        }

        // Reads a value of type t; false (field left as it is) when the JSON does not fit the type.
        static bool Read(Type t, JsonElement json, object current, int depth, out object result)
        {
            result = null;
            JsonValueKind kind = json.ValueKind;
            if (t == typeof(string))
            {
                result = kind == JsonValueKind.String ? json.GetString() : null;
                return kind == JsonValueKind.String;
            }
            if (t == typeof(bool))
            {
                result = kind == JsonValueKind.True;
                return kind == JsonValueKind.True || kind == JsonValueKind.False;
            }
            if (t.IsPrimitive || t.IsEnum)
            {
                if (kind != JsonValueKind.Number)
                {
                    return false;
                }
                try
                {
                    Type target = t.IsEnum ? Enum.GetUnderlyingType(t) : t;
                    long whole;
                    object number;
                    if (target != typeof(float) && target != typeof(double) && json.TryGetInt64(out whole))
                    {
                        number = whole;
                    }
                    else if (target == typeof(ulong) && json.TryGetUInt64(out ulong big))
                    {
                        number = big;
                    }
                    else
                    {
                        double d = json.GetDouble();
                        number = target == typeof(float) || target == typeof(double) ? d : Math.Truncate(d);
                    }
                    number = Convert.ChangeType(number, target, System.Globalization.CultureInfo.InvariantCulture);
                    result = t.IsEnum ? Enum.ToObject(t, number) : number;
                    return true;
                }
                catch (Exception e) when (e is OverflowException || e is InvalidCastException || e is FormatException)
                {
                    return false;
                }
            }
            if (ElementType(t) != null)
            {
                if (kind != JsonValueKind.Array && kind != JsonValueKind.Null)
                {
                    return false;
                }
                Type elementType = ElementType(t);
                IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
                if (kind == JsonValueKind.Array)
                {
                    foreach (JsonElement item in json.EnumerateArray())
                    {
                        object value;
                        if (!Read(elementType, item, null, depth + 1, out value))
                        {
                            value = elementType.IsValueType ? Activator.CreateInstance(elementType) : null;
                            if (IsSerializableObject(elementType))
                            {
                                value = NewInstance(elementType);
                            }
                        }
                        items.Add(value);
                    }
                }
                if (t.IsArray)
                {
                    Array array = Array.CreateInstance(elementType, items.Count);
                    items.CopyTo(array, 0);
                    result = array;
                }
                else
                {
                    result = items;
                }
                return true;
            }
            if (IsSerializableObject(t))
            {
                if (kind != JsonValueKind.Object && kind != JsonValueKind.Null)
                {
                    return false;
                }
                if (depth >= MaxDepth)
                {
                    return false;
                }
                object target = current ?? NewInstance(t);
                Populate(target, kind == JsonValueKind.Object ? json : default(JsonElement), depth + 1);
                result = target;
                return true;
            }
            return false;
        }

        static void WriteObject(Utf8JsonWriter writer, object obj, int depth)
        {
            writer.WriteStartObject();
            if (depth < MaxDepth)
            {
                foreach (FieldInfo f in Fields(obj.GetType()))
                {
                    writer.WritePropertyName(f.Name);
                    WriteValue(writer, f.FieldType, f.GetValue(obj), depth);
                }
            }
            writer.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter writer, Type t, object value, int depth)
        {
            if (t == typeof(string))
            {
                writer.WriteStringValue((string)value ?? "");
            }
            else if (t == typeof(bool))
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (t == typeof(float))
            {
                writer.WriteNumberValue((float)value);
            }
            else if (t == typeof(double))
            {
                writer.WriteNumberValue((double)value);
            }
            else if (t == typeof(ulong))
            {
                writer.WriteNumberValue((ulong)value);
            }
            else if (t == typeof(char))
            {
                writer.WriteNumberValue((char)value);
            }
            else if (t.IsPrimitive || t.IsEnum)
            {
                writer.WriteNumberValue(Convert.ToInt64(value, System.Globalization.CultureInfo.InvariantCulture));
            }
            else if (ElementType(t) != null)
            {
                Type elementType = ElementType(t);
                writer.WriteStartArray();
                if (value != null)
                {
                    foreach (object item in (IEnumerable)value)
                    {
                        WriteValue(writer, elementType, item, depth + 1);
                    }
                }
                writer.WriteEndArray();
            }
            else
            {
                // A nested object is written with the fields of its runtime type (WriteObject
                // calls Fields(obj.GetType())), so a subclass instance in a base-typed field also
                // writes its own fields. Unity's serializer writes only the fields of the field's
                // declared type.
                WriteObject(writer, value ?? NewInstance(t), depth + 1);
            }
        }
    }
}
