// Stand-in for the SimpleJSON library, written for this project: only the members the game's scripts use.
// Parsing goes through System.Text.Json's JsonDocument; writing is done by hand as compact JSON text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SimpleJSON {
	/// <summary>Entry point kept for callers that write <c>JSON.Parse(text)</c>.</summary>
	public static class JSON {
		public static JSONNode Parse(string text) => JSONNode.Parse(text);
	}

	/// <summary>Base of every JSON value. Reads that do not apply give empty results instead of throwing.</summary>
	public abstract class JSONNode {
		public virtual JSONNode this[string key] { get => new JSONMissing(null, null); set { } }
		public virtual JSONNode this[int index] { get => new JSONMissing(null, null); set { } }
		public virtual int Count => 0;
		public virtual void Add(JSONNode item) { }
		/// <summary>The value as text: digits for numbers, "true"/"false", "null"; null for containers and missing keys.</summary>
		public virtual string Value => null;
		public virtual bool IsNull => false;
		public virtual bool AsBool => bool.TryParse(Value, out bool b) ? b : AsInt != 0;
		public virtual int AsInt => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (int)d : 0;
		public JSONObject AsObject => this as JSONObject ?? new JSONObject();

		internal abstract void Write(StringBuilder sb);
		public override string ToString() {
			StringBuilder sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}

		/// <summary>Parses JSON text; empty or invalid text gives a node that reads as missing (== null, IsNull).</summary>
		public static JSONNode Parse(string text) {
			if (string.IsNullOrEmpty(text)) return new JSONMissing(null, null);
			try {
				using (JsonDocument doc = JsonDocument.Parse(text)) return From(doc.RootElement);
			} catch (Exception) {
				return new JSONMissing(null, null);
			}
		}

		static JSONNode From(JsonElement e) {
			switch (e.ValueKind) {
				case JsonValueKind.Object:
					JSONObject o = new JSONObject();
					foreach (JsonProperty p in e.EnumerateObject()) o[p.Name] = From(p.Value);
					return o;
				case JsonValueKind.Array:
					JSONArray a = new JSONArray();
					foreach (JsonElement item in e.EnumerateArray()) a.Add(From(item));
					return a;
				case JsonValueKind.String: return new JSONString(e.GetString());
				case JsonValueKind.Number: return new JSONNumber(e.GetDouble());
				case JsonValueKind.True: return new JSONBool(true);
				case JsonValueKind.False: return new JSONBool(false);
				default: return new JSONNull();
			}
		}

		internal static void WriteString(StringBuilder sb, string s) {
			sb.Append('"');
			foreach (char c in s) {
				switch (c) {
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
						else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}

		public static implicit operator JSONNode(string s) => s == null ? new JSONNull() : new JSONString(s);
		public static implicit operator JSONNode(int n) => new JSONNumber(n);
		public static implicit operator JSONNode(bool b) => new JSONBool(b);
		public static implicit operator string(JSONNode n) => n?.Value;

		// Only (JSONNode, string) is declared: `node == null` resolves here as a null-check (null, JSON null or
		// missing key), `node == "x"` compares the string value, and `"x" == node` uses string's own operator.
		public static bool operator ==(JSONNode a, string b) => b == null ? a is null || a.IsNull : !(a is null) && a.Value == b;
		public static bool operator !=(JSONNode a, string b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();
	}

	/// <summary>A JSON object whose keys keep their insertion order.</summary>
	public class JSONObject : JSONNode {
		readonly List<string> keys = new List<string>();
		readonly Dictionary<string, JSONNode> values = new Dictionary<string, JSONNode>();

		public override JSONNode this[string key] {
			get => values.TryGetValue(key, out JSONNode v) ? v : new JSONMissing(this, key);
			set {
				if (value == null) value = new JSONNull();
				if (!values.ContainsKey(key)) keys.Add(key);
				values[key] = value;
			}
		}
		public override int Count => keys.Count;

		internal override void Write(StringBuilder sb) {
			sb.Append('{');
			for (int i = 0; i < keys.Count; i++) {
				if (i > 0) sb.Append(',');
				WriteString(sb, keys[i]);
				sb.Append(':');
				values[keys[i]].Write(sb);
			}
			sb.Append('}');
		}
	}

	/// <summary>A JSON array; enumerating it yields its items.</summary>
	public class JSONArray : JSONNode {
		readonly List<JSONNode> items = new List<JSONNode>();

		public override JSONNode this[int index] {
			get => index >= 0 && index < items.Count ? items[index] : new JSONMissing(null, null);
			set {
				if (value == null) value = new JSONNull();
				if (index >= 0 && index < items.Count) items[index] = value;
				else items.Add(value);
			}
		}
		public override int Count => items.Count;
		public override void Add(JSONNode item) => items.Add(item == null ? new JSONNull() : item);
		public List<JSONNode>.Enumerator GetEnumerator() => items.GetEnumerator();

		internal override void Write(StringBuilder sb) {
			sb.Append('[');
			for (int i = 0; i < items.Count; i++) {
				if (i > 0) sb.Append(',');
				items[i].Write(sb);
			}
			sb.Append(']');
		}
	}

	/// <summary>A JSON string.</summary>
	public class JSONString : JSONNode {
		readonly string value;
		public JSONString(string value) { this.value = value ?? ""; }
		public override string Value => value;
		internal override void Write(StringBuilder sb) => WriteString(sb, value);
	}

	/// <summary>A JSON number, held as a double.</summary>
	public class JSONNumber : JSONNode {
		readonly double value;
		public JSONNumber(double value) { this.value = value; }
		public override string Value => value.ToString("R", CultureInfo.InvariantCulture);
		public override int AsInt => (int)value;
		public override bool AsBool => value != 0;
		internal override void Write(StringBuilder sb) => sb.Append(Value);
	}

	/// <summary>A JSON true or false.</summary>
	public class JSONBool : JSONNode {
		readonly bool value;
		public JSONBool(bool value) { this.value = value; }
		public override string Value => value ? "true" : "false";
		public override bool AsBool => value;
		public override int AsInt => value ? 1 : 0;
		internal override void Write(StringBuilder sb) => sb.Append(Value);
	}

	/// <summary>A JSON null: its string value is "null" and it compares equal to null.</summary>
	public class JSONNull : JSONNode {
		public override string Value => "null";
		public override bool IsNull => true;
		internal override void Write(StringBuilder sb) => sb.Append("null");
	}

	/// <summary>What reading an absent key or index gives: empty, == null, and Add turns it into an array stored in its parent.</summary>
	public class JSONMissing : JSONNode {
		readonly JSONNode parent;
		readonly string key;
		JSONArray made;
		public JSONMissing(JSONNode parent, string key) { this.parent = parent; this.key = key; }
		public override bool IsNull => true;
		public override void Add(JSONNode item) {
			if (made == null) {
				made = new JSONArray();
				if (parent != null) parent[key] = made;
			}
			made.Add(item);
		}
		internal override void Write(StringBuilder sb) => sb.Append("null");
	}
}
