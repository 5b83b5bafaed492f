// Stand-in for the NiceJson library (NiceJson: JsonNode, JsonObject, JsonArray, JsonBasic): a JSON tree parsed
// with System.Text.Json, read through indexers and conversions, and written back as JSON text.
// A JSON null is a null node.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace NiceJson
{
	public abstract class JsonNode
	{
		public static JsonNode ParseJsonString(string json) {
			using (JsonDocument document = JsonDocument.Parse(json))
				return FromElement(document.RootElement);
		}

		static JsonNode FromElement(JsonElement e) {
			switch (e.ValueKind) {
				case JsonValueKind.Object:
					var obj = new JsonObject();
					foreach (JsonProperty p in e.EnumerateObject())
						obj.Add(p.Name, FromElement(p.Value));
					return obj;
				case JsonValueKind.Array:
					var array = new JsonArray();
					foreach (JsonElement item in e.EnumerateArray())
						array.Add(FromElement(item));
					return array;
				case JsonValueKind.String:
					return new JsonBasic(e.GetString());
				case JsonValueKind.Number:
					long l;
					if (e.TryGetInt64(out l))
						return new JsonBasic(l);
					return new JsonBasic(e.GetDouble());
				case JsonValueKind.True:
					return new JsonBasic(true);
				case JsonValueKind.False:
					return new JsonBasic(false);
				default:
					return null;
			}
		}

		public virtual JsonNode this[string key] {
			get { throw new InvalidOperationException("Not a JSON object"); }
		}

		public virtual JsonNode this[int index] {
			get { throw new InvalidOperationException("Not a JSON array"); }
		}

		public virtual bool ContainsKey(string key) {
			return false;
		}

		public int GetInt(string key, int defaultValue) {
			return ContainsKey(key) && this[key] != null ? (int)this[key] : defaultValue;
		}

		public string GetString(string key, string defaultValue) {
			return ContainsKey(key) && this[key] != null ? (string)this[key] : defaultValue;
		}

		// The array under the key, or null when there is none.
		public JsonArray GetArray(string key) {
			return ContainsKey(key) ? this[key] as JsonArray : null;
		}

		public string ToJsonString() {
			var sb = new StringBuilder();
			Write(this, sb);
			return sb.ToString();
		}

		public override string ToString() {
			return ToJsonString();
		}

		internal abstract void WriteTo(StringBuilder sb);

		static readonly JsonSerializerOptions QuoteOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		internal static string Quote(string s) {
			return JsonSerializer.Serialize(s, QuoteOptions);
		}

		internal static void Write(JsonNode node, StringBuilder sb) {
			if (node == null)
				sb.Append("null");
			else
				node.WriteTo(sb);
		}

		public static implicit operator string(JsonNode node) { return node == null ? null : ((JsonBasic)node).AsString(); }
		public static implicit operator int(JsonNode node) { return Convert.ToInt32(((JsonBasic)node).Value, CultureInfo.InvariantCulture); }
		public static implicit operator long(JsonNode node) { return Convert.ToInt64(((JsonBasic)node).Value, CultureInfo.InvariantCulture); }
		public static implicit operator bool(JsonNode node) { return Convert.ToBoolean(((JsonBasic)node).Value, CultureInfo.InvariantCulture); }
	}

	// A string, number (long or double) or boolean.
	public class JsonBasic : JsonNode
	{
		internal object Value { get; private set; }

		internal JsonBasic(object value) {
			Value = value;
		}

		internal string AsString() {
			return Value as string ?? Convert.ToString(Value, CultureInfo.InvariantCulture);
		}

		internal override void WriteTo(StringBuilder sb) {
			if (Value is string)
				sb.Append(Quote((string)Value));
			else if (Value is bool)
				sb.Append((bool)Value ? "true" : "false");
			else if (Value is double)
				sb.Append(((double)Value).ToString("R", CultureInfo.InvariantCulture));
			else
				sb.Append(Convert.ToString(Value, CultureInfo.InvariantCulture));
		}
	}

	public class JsonObject : JsonNode
	{
		readonly Dictionary<string, JsonNode> _values = new Dictionary<string, JsonNode>();
		readonly List<string> _keys = new List<string>();

		// A missing key answers null.
		public override JsonNode this[string key] {
			get {
				JsonNode value;
				return _values.TryGetValue(key, out value) ? value : null;
			}
		}

		internal void Add(string key, JsonNode value) {
			if (!_values.ContainsKey(key))
				_keys.Add(key);
			_values[key] = value;
		}

		public override bool ContainsKey(string key) {
			return _values.ContainsKey(key);
		}

		internal override void WriteTo(StringBuilder sb) {
			sb.Append('{');
			for (int i = 0; i < _keys.Count; i++) {
				if (i > 0)
					sb.Append(',');
				sb.Append(Quote(_keys[i])).Append(':');
				Write(_values[_keys[i]], sb);
			}
			sb.Append('}');
		}
	}

	public class JsonArray : JsonNode
	{
		readonly List<JsonNode> _items = new List<JsonNode>();

		public int Count {
			get { return _items.Count; }
		}

		public override JsonNode this[int index] {
			get { return _items[index]; }
		}

		internal void Add(JsonNode item) {
			_items.Add(item);
		}

		internal override void WriteTo(StringBuilder sb) {
			sb.Append('[');
			for (int i = 0; i < _items.Count; i++) {
				if (i > 0)
					sb.Append(',');
				Write(_items[i], sb);
			}
			sb.Append(']');
		}
	}
}
