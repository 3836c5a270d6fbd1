// Stand-in for the SimpleJSON plug-in: JSON.Parse, JSONNode, JSONArray and JSONClass as the parsers call them.
// Parsing hands on to System.Text.Json. A missing key gives a node that == null and reads as null, 0 or false.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument doc = JsonDocument.Parse(aJSON, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
                return JSONNode.From(doc.RootElement);
        }
    }

    public class JSONNode : IEnumerable
    {
        internal string value;

        internal static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new JSONClass();
                    foreach (JsonProperty p in e.EnumerateObject()) obj.items[p.Name] = From(p.Value);
                    return obj;
                case JsonValueKind.Array:
                    var arr = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray()) arr.list.Add(From(item));
                    return arr;
                case JsonValueKind.String: return new JSONData(e.GetString());
                case JsonValueKind.Null: return new JSONData(null);
                default: return new JSONData(e.GetRawText());
            }
        }

        public virtual JSONNode this[string aKey] { get { return new JSONMissing(); } set { } }
        public virtual JSONNode this[int aIndex] { get { return new JSONMissing(); } set { } }
        public virtual int Count { get { return 0; } }
        public virtual string Value { get { return value ?? ""; } set { this.value = value; } }
        public virtual IEnumerable<JSONNode> Children { get { yield break; } }
        public IEnumerator GetEnumerator() { return Children.GetEnumerator(); }

        public virtual JSONArray AsArray { get { return this as JSONArray ?? new JSONArray(); } }

        public int AsInt
        {
            get
            {
                if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
                return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (int)d : 0;
            }
        }

        public float AsFloat { get { return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0f; } }

        public bool AsBool
        {
            get
            {
                if (bool.TryParse(value, out bool b)) return b;
                return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) && d != 0d;
            }
        }

        public static implicit operator string(JSONNode d) { return ReferenceEquals(d, null) || d is JSONMissing ? null : d.value; }

        public static bool operator ==(JSONNode a, object b)
        {
            bool aNull = ReferenceEquals(a, null) || a is JSONMissing;
            bool bNull = b == null || b is JSONMissing;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return value ?? ""; }
    }

    public class JSONData : JSONNode
    {
        public JSONData(string aData) { value = aData; }
    }

    /// <summary>
    /// A missing key or index yields this node, and its setters do nothing, so assigning through it
    /// adds nothing to the parent. SimpleJSON's lazy creator instead adds the new node to its
    /// parent on assignment.
    /// </summary>
    internal sealed class JSONMissing : JSONNode { }

    public class JSONArray : JSONNode
    {
        internal readonly List<JSONNode> list = new List<JSONNode>();
        /// <summary>
        /// Setting an index outside the list throws here. SimpleJSON's JSONArray appends the value
        /// instead.
        /// </summary>
        public override JSONNode this[int aIndex] { get { return aIndex >= 0 && aIndex < list.Count ? list[aIndex] : new JSONMissing(); } set { list[aIndex] = value; } }
        public override JSONNode this[string aKey] { get { return new JSONMissing(); } set { list.Add(value); } }
        public override int Count { get { return list.Count; } }
        public override IEnumerable<JSONNode> Children { get { return list.ToArray(); } }
        public void Add(JSONNode aItem) { list.Add(aItem); }
    }

    public class JSONClass : JSONNode
    {
        internal readonly Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();
        public override JSONNode this[string aKey] { get { return aKey != null && items.TryGetValue(aKey, out JSONNode n) ? n : new JSONMissing(); } set { items[aKey] = value; } }
        public override JSONNode this[int aIndex] { get { return aIndex >= 0 && aIndex < items.Count ? items.Values.ElementAt(aIndex) : new JSONMissing(); } }
        public override int Count { get { return items.Count; } }
        public override IEnumerable<JSONNode> Children { get { return items.Values.ToArray(); } }
        public IEnumerable<string> Keys { get { return items.Keys; } }
    }
}
