// Stand-in for Unity's PlayerPrefs: ints and strings kept in playerprefs.json in Application.persistentDataPath,
// read on first use (and again when that folder changes) and written on every Set.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return Values().TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
            Write();
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            object value;
            return Values().TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values()[key] = value ?? "";
            Write();
        }

        public static bool HasKey(string key)
        {
            return Values().ContainsKey(key);
        }

        static string FilePath()
        {
            return Path.Combine(Application.persistentDataPath, "playerprefs.json");
        }

        static Dictionary<string, object> Values()
        {
            string path = FilePath();
            if (values != null && loadedFrom == path)
            {
                return values;
            }
            values = new Dictionary<string, object>();
            loadedFrom = path;
            if (!File.Exists(path))
            {
                return values;
            }
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    // Only strings and Int32 numbers are kept from the file, so a fractional or
                    // out-of-range number is dropped on load; Unity's PlayerPrefs also stores
                    // floats.
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    {
                        int i;
                        if (p.Value.ValueKind == JsonValueKind.String)
                        {
                            values[p.Name] = p.Value.GetString();
                        }
                        else if (p.Value.ValueKind == JsonValueKind.Number && p.Value.TryGetInt32(out i))
                        {
                            values[p.Name] = i;
                        }
                    }
                }
            }
            catch (JsonException)
            {
                Debug.LogWarning("PlayerPrefs: ignoring unreadable " + path);
            }
            return values;
        }

        static void Write()
        {
            string path = FilePath();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (MemoryStream buffer = new MemoryStream())
            {
                JsonWriterOptions options = new JsonWriterOptions();
                options.Indented = true;
                options.Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
                using (Utf8JsonWriter writer = new Utf8JsonWriter(buffer, options))
                {
                    writer.WriteStartObject();
                    foreach (KeyValuePair<string, object> entry in values)
                    {
                        if (entry.Value is int)
                        {
                            writer.WriteNumber(entry.Key, (int)entry.Value);
                        }
                        else
                        {
                            writer.WriteString(entry.Key, (string)entry.Value);
                        }
                    }
                    writer.WriteEndObject();
                }
                string temp = path + ".tmp";
                File.WriteAllBytes(temp, buffer.ToArray());
                File.Move(temp, path, true);
            }
        }
    }
}
