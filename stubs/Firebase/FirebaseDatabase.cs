// Stand-in for the Firebase Realtime Database (Firebase.Database): a real JSON tree kept in the file
// firebase-database.json in UnityEngine.Application.persistentDataPath, so other users can be put in it by hand.
// Every read and write loads the file again, so edits made meanwhile are seen. As in Firebase: a path's children
// are kept as keyed objects (a JSON array is stored as keys "0", "1", ...), nulls and empty objects are not stored,
// queries order children by a child's value (null, false, true, numbers, strings, objects; ties by key) and limit
// them, and Value gives long, double, string, bool, Dictionary<string, object> or (for keys 0..n) List<object>.
// The tasks returned are already complete.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Database
{
    public sealed class FirebaseDatabase
    {
        private static FirebaseDatabase defaultInstance;

        public static FirebaseDatabase DefaultInstance
        {
            get
            {
                if (defaultInstance == null)
                {
                    defaultInstance = new FirebaseDatabase();
                }
                return defaultInstance;
            }
        }

        public DatabaseReference RootReference
        {
            get { return new DatabaseReference(new string[0]); }
        }

        public DatabaseReference GetReference(string path)
        {
            return RootReference.Child(path);
        }

        // The file is always reachable here, so there is no connection to open.
        public void GoOnline()
        {
        }

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "firebase-database.json"); }
        }

        // The whole tree: Dictionary<string, object> for objects, long, double, string or bool for leaves.
        internal static Dictionary<string, object> Load()
        {
            string path = FilePath;
            if (!File.Exists(path))
            {
                return new Dictionary<string, object>();
            }
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
            {
                Dictionary<string, object> root = FromElement(document.RootElement) as Dictionary<string, object>;
                return root ?? new Dictionary<string, object>();
            }
        }

        internal static void Save(Dictionary<string, object> root)
        {
            string path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = File.Create(path))
            {
                JsonWriterOptions options = new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
                {
                    Write(writer, root);
                }
            }
        }

        internal static object FromElement(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> obj = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        obj[property.Name] = FromElement(property.Value);
                    }
                    return Prune(obj);
                case JsonValueKind.Array:
                    Dictionary<string, object> array = new Dictionary<string, object>();
                    int index = 0;
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        array[index.ToString(CultureInfo.InvariantCulture)] = FromElement(item);
                        index++;
                    }
                    return Prune(array);
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long integer;
                    if (element.TryGetInt64(out integer))
                    {
                        return integer;
                    }
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        // A value given to SetValueAsync, in the tree's form.
        internal static object FromValue(object value)
        {
            if (value == null || value is string || value is bool)
            {
                return value;
            }
            if (value is float || value is double || value is decimal)
            {
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            if (value is IDictionary)
            {
                Dictionary<string, object> obj = new Dictionary<string, object>();
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    obj[Convert.ToString(entry.Key, CultureInfo.InvariantCulture)] = FromValue(entry.Value);
                }
                return Prune(obj);
            }
            if (value is IList)
            {
                Dictionary<string, object> array = new Dictionary<string, object>();
                int index = 0;
                foreach (object item in (IList)value)
                {
                    array[index.ToString(CultureInfo.InvariantCulture)] = FromValue(item);
                    index++;
                }
                return Prune(array);
            }
            return Convert.ToInt64(value, CultureInfo.InvariantCulture);
        }

        // Drops null children; an object left empty is no value at all.
        private static Dictionary<string, object> Prune(Dictionary<string, object> obj)
        {
            foreach (string key in obj.Keys.ToList())
            {
                if (obj[key] == null)
                {
                    obj.Remove(key);
                }
            }
            return obj.Count == 0 ? null : obj;
        }

        private static void Write(Utf8JsonWriter writer, object node)
        {
            Dictionary<string, object> obj = node as Dictionary<string, object>;
            if (obj != null)
            {
                writer.WriteStartObject();
                foreach (string key in SortedKeys(obj))
                {
                    writer.WritePropertyName(key);
                    Write(writer, obj[key]);
                }
                writer.WriteEndObject();
            }
            else if (node is string)
            {
                writer.WriteStringValue((string)node);
            }
            else if (node is bool)
            {
                writer.WriteBooleanValue((bool)node);
            }
            else if (node is long)
            {
                writer.WriteNumberValue((long)node);
            }
            else if (node is double)
            {
                writer.WriteNumberValue((double)node);
            }
            else
            {
                writer.WriteNullValue();
            }
        }

        // Firebase's key order: keys that are integers first, by value, then the others as strings.
        internal static List<string> SortedKeys(Dictionary<string, object> obj)
        {
            List<string> keys = obj.Keys.ToList();
            keys.Sort(CompareKeys);
            return keys;
        }

        internal static int CompareKeys(string a, string b)
        {
            long x;
            long y;
            bool aIsInt = long.TryParse(a, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out x);
            bool bIsInt = long.TryParse(b, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out y);
            if (aIsInt && bIsInt)
            {
                return x.CompareTo(y);
            }
            if (aIsInt != bIsInt)
            {
                return aIsInt ? -1 : 1;
            }
            return string.CompareOrdinal(a, b);
        }

        internal static object Find(object node, IEnumerable<string> path)
        {
            foreach (string key in path)
            {
                Dictionary<string, object> obj = node as Dictionary<string, object>;
                if (obj == null || !obj.TryGetValue(key, out node))
                {
                    return null;
                }
            }
            return node;
        }
    }

    public class Query
    {
        internal readonly string[] path;
        internal string orderByChild;
        internal int limitToLast;

        internal Query(string[] path)
        {
            this.path = path;
        }

        public Query OrderByChild(string path)
        {
            Query query = new Query(this.path);
            query.orderByChild = path;
            query.limitToLast = limitToLast;
            return query;
        }

        public Query LimitToLast(int limit)
        {
            Query query = new Query(path);
            query.orderByChild = orderByChild;
            query.limitToLast = limit;
            return query;
        }

        public Task<DataSnapshot> GetValueAsync()
        {
            try
            {
                object node = FirebaseDatabase.Find(FirebaseDatabase.Load(), path);
                string key = path.Length == 0 ? null : path[path.Length - 1];
                Dictionary<string, object> obj = node as Dictionary<string, object>;
                if (obj == null || (orderByChild == null && limitToLast <= 0))
                {
                    return Task.FromResult(new DataSnapshot(key, node, null));
                }
                string[] orderPath = orderByChild == null ? null : orderByChild.Split('/');
                List<string> keys = FirebaseDatabase.SortedKeys(obj);
                if (orderPath != null)
                {
                    keys = keys.OrderBy(k => FirebaseDatabase.Find(obj[k], orderPath), new ValueOrder()).ToList();
                }
                if (limitToLast > 0 && keys.Count > limitToLast)
                {
                    keys = keys.GetRange(keys.Count - limitToLast, limitToLast);
                }
                Dictionary<string, object> selected = new Dictionary<string, object>();
                foreach (string k in keys)
                {
                    selected[k] = obj[k];
                }
                return Task.FromResult(new DataSnapshot(key, selected.Count == 0 ? null : selected, keys));
            }
            catch (Exception e)
            {
                return Task.FromException<DataSnapshot>(e);
            }
        }

        // Firebase's order of child values: missing, false, true, numbers, strings, objects.
        private class ValueOrder : IComparer<object>
        {
            public int Compare(object a, object b)
            {
                int rankA = Rank(a);
                int rankB = Rank(b);
                if (rankA != rankB)
                {
                    return rankA.CompareTo(rankB);
                }
                if (rankA == 3)
                {
                    return Convert.ToDouble(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(b, CultureInfo.InvariantCulture));
                }
                if (rankA == 4)
                {
                    return string.CompareOrdinal((string)a, (string)b);
                }
                return 0;
            }

            private static int Rank(object value)
            {
                if (value == null)
                {
                    return 0;
                }
                if (value is bool)
                {
                    return (bool)value ? 2 : 1;
                }
                if (value is long || value is double)
                {
                    return 3;
                }
                if (value is string)
                {
                    return 4;
                }
                return 5;
            }
        }
    }

    public sealed class DatabaseReference : Query
    {
        internal DatabaseReference(string[] path) : base(path)
        {
        }

        public DatabaseReference Child(string pathString)
        {
            string[] more = pathString.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            return new DatabaseReference(path.Concat(more).ToArray());
        }

        public Task SetValueAsync(object value)
        {
            try
            {
                return Set(FirebaseDatabase.FromValue(value));
            }
            catch (Exception e)
            {
                return Task.FromException(e);
            }
        }

        public Task SetRawJsonValueAsync(string jsonValue)
        {
            try
            {
                using (JsonDocument document = JsonDocument.Parse(jsonValue))
                {
                    return Set(FirebaseDatabase.FromElement(document.RootElement));
                }
            }
            catch (Exception e)
            {
                return Task.FromException(e);
            }
        }

        private Task Set(object value)
        {
            try
            {
                Dictionary<string, object> root = FirebaseDatabase.Load();
                if (path.Length == 0)
                {
                    // Here a value at the root that is not an object (a string, number or bool)
                    // empties the whole tree, while Firebase stores such a value as the root
                    // itself.
                    root = value as Dictionary<string, object> ?? new Dictionary<string, object>();
                }
                else
                {
                    SetIn(root, 0, value);
                }
                FirebaseDatabase.Save(root);
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                return Task.FromException(e);
            }
        }

        // Sets the value below obj at path[depth..]; objects left empty on the way are removed.
        private void SetIn(Dictionary<string, object> obj, int depth, object value)
        {
            string key = path[depth];
            if (depth == path.Length - 1)
            {
                if (value == null)
                {
                    obj.Remove(key);
                }
                else
                {
                    obj[key] = value;
                }
                return;
            }
            object existing;
            obj.TryGetValue(key, out existing);
            Dictionary<string, object> child = existing as Dictionary<string, object>;
            if (child == null)
            {
                if (value == null)
                {
                    return;
                }
                child = new Dictionary<string, object>();
                obj[key] = child;
            }
            SetIn(child, depth + 1, value);
            if (child.Count == 0)
            {
                obj.Remove(key);
            }
        }
    }

    public sealed class DataSnapshot
    {
        private readonly object node;
        private readonly List<string> order;

        internal DataSnapshot(string key, object node, List<string> order)
        {
            Key = key;
            this.node = node;
            this.order = order;
        }

        public string Key { get; private set; }

        public object Value
        {
            get { return ToValue(node); }
        }

        public bool HasChildren
        {
            get
            {
                Dictionary<string, object> obj = node as Dictionary<string, object>;
                return obj != null && obj.Count > 0;
            }
        }

        public IEnumerable<DataSnapshot> Children
        {
            get
            {
                Dictionary<string, object> obj = node as Dictionary<string, object>;
                if (obj == null)
                {
                    return new DataSnapshot[0];
                }
                List<string> keys = order ?? FirebaseDatabase.SortedKeys(obj);
                return keys.Select(k => new DataSnapshot(k, obj[k], null)).ToList();
            }
        }

        public DataSnapshot Child(string path)
        {
            string[] keys = path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            return new DataSnapshot(keys[keys.Length - 1], FirebaseDatabase.Find(node, keys), null);
        }

        public override string ToString()
        {
            return "DataSnapshot { key = " + Key + ", value = " + node + " }";
        }

        private static object ToValue(object node)
        {
            Dictionary<string, object> obj = node as Dictionary<string, object>;
            if (obj == null)
            {
                return node;
            }
            // Firebase's array rule: keys all integers from 0, with at least half of 0..max present.
            long max = -1;
            bool arrayLike = true;
            foreach (string key in obj.Keys)
            {
                long index;
                if (!long.TryParse(key, NumberStyles.None, CultureInfo.InvariantCulture, out index) || key != index.ToString(CultureInfo.InvariantCulture))
                {
                    arrayLike = false;
                    break;
                }
                max = Math.Max(max, index);
            }
            if (arrayLike && max < 2 * obj.Count)
            {
                List<object> list = new List<object>();
                for (long i = 0; i <= max; i++)
                {
                    object item;
                    obj.TryGetValue(i.ToString(CultureInfo.InvariantCulture), out item);
                    list.Add(ToValue(item));
                }
                return list;
            }
            Dictionary<string, object> result = new Dictionary<string, object>();
            foreach (string key in FirebaseDatabase.SortedKeys(obj))
            {
                result[key] = ToValue(obj[key]);
            }
            return result;
        }
    }
}
