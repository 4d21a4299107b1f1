// Stand-in for the SimpleJSON add-on: a thin wrapper over System.Text.Json.Nodes holding only
// what the game calls. A missing key, or a key/index asked of the wrong kind of node, gives
// plain C# null. Trailing commas (saves of earlier versions end in ",}") are accepted.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public static class JSON
    {
        private static readonly JsonDocumentOptions Options = new JsonDocumentOptions
        {
            AllowTrailingCommas = true
        };

        // Empty text gives null; malformed text throws JsonException.
        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return null;
            return JSONNode.Wrap(JsonNode.Parse(text, null, Options));
        }
    }

    public class JSONNode
    {
        private readonly JsonNode node;

        private JSONNode(JsonNode node)
        {
            this.node = node;
        }

        internal static JSONNode Wrap(JsonNode node)
        {
            return node == null ? null : new JSONNode(node);
        }

        public JSONNode this[string key]
        {
            get
            {
                var obj = node as JsonObject;
                JsonNode child;
                if (obj == null || key == null || !obj.TryGetPropertyValue(key, out child))
                    return null;
                return Wrap(child);
            }
        }

        public JSONNode this[int index]
        {
            get
            {
                var arr = node as JsonArray;
                if (arr == null || index < 0 || index >= arr.Count)
                    return null;
                return Wrap(arr[index]);
            }
        }

        // Array length or object key count; 0 for a plain value.
        public int Count
        {
            get
            {
                if (node is JsonArray arr)
                    return arr.Count;
                if (node is JsonObject obj)
                    return obj.Count;
                return 0;
            }
        }

        // Object keys in document order; empty for anything else.
        public IEnumerable<string> Keys
        {
            get
            {
                var keys = new List<string>();
                if (node is JsonObject obj)
                {
                    foreach (var pair in obj)
                        keys.Add(pair.Key);
                }
                return keys;
            }
        }

        public int AsInt
        {
            get { return (int)AsNumber(); }
        }

        public float AsFloat
        {
            get { return (float)AsNumber(); }
        }

        // A number, a string holding a number (invariant culture) or a bool; otherwise 0.
        private double AsNumber()
        {
            var value = node as JsonValue;
            if (value == null)
                return 0;
            double d;
            if (value.TryGetValue(out d))
                return d;
            string s;
            if (value.TryGetValue(out s)
                && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return d;
            bool b;
            if (value.TryGetValue(out b))
                return b ? 1 : 0;
            return 0;
        }

        // Null node gives null, a string value gives the string, anything else its JSON text.
        public static implicit operator string(JSONNode n)
        {
            if (n == null)
                return null;
            string s;
            if (n.node is JsonValue value && value.GetValueKind() == JsonValueKind.String
                && value.TryGetValue(out s))
                return s;
            return n.node.ToJsonString();
        }

        // The node's JSON text (strings come out quoted).
        public override string ToString()
        {
            return node.ToJsonString();
        }
    }
}
