// Stand-in for the SimpleJSON library (a JSON library Unity scripts carry as source): a small tree of nodes read with System.Text.Json and written back as JSON text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		static readonly JsonDocumentOptions Options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

		/// <summary>Reads JSON text into a node tree; throws JsonException on bad text.</summary>
		public static JSONNode Parse(string text)
		{
			using (JsonDocument doc = JsonDocument.Parse(text ?? "", Options))
				return FromElement(doc.RootElement);
		}

		static JSONNode FromElement(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JSONClass obj = new JSONClass();
					foreach (JsonProperty p in e.EnumerateObject())
						obj[p.Name] = FromElement(p.Value);
					return obj;
				case JsonValueKind.Array:
					JSONArray arr = new JSONArray();
					foreach (JsonElement item in e.EnumerateArray())
						arr.Add(FromElement(item));
					return arr;
				case JsonValueKind.String: return new JSONData(e.GetString());
				case JsonValueKind.Number: return new JSONData(JSONData.Kind.Number, e.GetRawText());
				case JsonValueKind.True: return new JSONData(true);
				case JsonValueKind.False: return new JSONData(false);
				default: return new JSONData((string)null);
			}
		}
	}

	/// <summary>
	/// Any node. Reading a missing key or index gives a placeholder node (Count 0, Value "", As... 0/false)
	/// that is attached to its parent only when something is assigned through it.
	/// </summary>
	public abstract class JSONNode
	{
		public virtual JSONNode this[string key]
		{
			get { return new JSONMissing(this, key); }
			set { throw new InvalidOperationException("JSON node is not an object"); }
		}

		public virtual JSONNode this[int index]
		{
			get { return new JSONMissing(this, index); }
			set { throw new InvalidOperationException("JSON node is not an array"); }
		}

		public virtual int Count { get { return 0; } }
		public virtual string Value { get { return ""; } set { SetData(new JSONData(value)); } }

		public int AsInt
		{
			get
			{
				int i;
				if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
				double d;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
			}
			set { SetData(new JSONData(JSONData.Kind.Number, value.ToString(CultureInfo.InvariantCulture))); }
		}

		public float AsFloat
		{
			get
			{
				float f;
				return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
			}
			set
			{
				string text = value.ToString("R", CultureInfo.InvariantCulture);
				// NaN and infinities are not JSON numbers, so they are kept as strings.
				SetData(float.IsFinite(value) ? new JSONData(JSONData.Kind.Number, text) : new JSONData(text));
			}
		}

		public bool AsBool
		{
			get
			{
				bool b;
				if (bool.TryParse(Value, out b)) return b;
				double d;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && d != 0;
			}
			set { SetData(new JSONData(value)); }
		}

		public virtual JSONArray AsArray { get { return this as JSONArray; } }
		public virtual JSONClass AsObject { get { return this as JSONClass; } }

		/// <summary>Replaces this node's value with a plain value (in place for value nodes).</summary>
		internal virtual void SetData(JSONData data) { throw new InvalidOperationException("JSON object or array cannot take a plain value"); }

		internal abstract void Write(StringBuilder sb);

		/// <summary>JSON text that JSON.Parse reads back.</summary>
		public override string ToString() { StringBuilder sb = new StringBuilder(); Write(sb); return sb.ToString(); }

		public static implicit operator JSONNode(string s) { return new JSONData(s); }
		public static implicit operator string(JSONNode n) { return n == null ? null : n.Value; }

		internal static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				if (c == '"' || c == '\\') sb.Append('\\').Append(c);
				else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
				else sb.Append(c);
			}
			sb.Append('"');
		}
	}

	/// <summary>A JSON object; keys keep the order they were first set in.</summary>
	public class JSONClass : JSONNode, IEnumerable<KeyValuePair<string, JSONNode>>
	{
		readonly OrderedDictionary<string, JSONNode> items = new OrderedDictionary<string, JSONNode>();

		public override JSONNode this[string key]
		{
			get
			{
				JSONNode n;
				return items.TryGetValue(key, out n) ? n : base[key];
			}
			set { items[key] = value ?? new JSONData((string)null); }
		}

		public override int Count { get { return items.Count; } }

		public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() { return items.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		internal override void Write(StringBuilder sb)
		{
			sb.Append('{');
			bool first = true;
			foreach (KeyValuePair<string, JSONNode> kp in items)
			{
				if (!first) sb.Append(',');
				first = false;
				WriteString(sb, kp.Key);
				sb.Append(':');
				kp.Value.Write(sb);
			}
			sb.Append('}');
		}
	}

	/// <summary>A JSON array; setting an index at or past the end appends.</summary>
	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> items = new List<JSONNode>();

		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < items.Count ? items[index] : base[index]; }
			set
			{
				value = value ?? new JSONData((string)null);
				if (index >= 0 && index < items.Count) items[index] = value;
				else items.Add(value);
			}
		}

		public override int Count { get { return items.Count; } }

		public void Add(JSONNode item) { items.Add(item ?? new JSONData((string)null)); }

		internal override void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < items.Count; i++)
			{
				if (i > 0) sb.Append(',');
				items[i].Write(sb);
			}
			sb.Append(']');
		}
	}

	/// <summary>A plain value: string, number (kept as its JSON text), true/false or null.</summary>
	public class JSONData : JSONNode
	{
		internal enum Kind { String, Number, Bool, Null }

		Kind kind;
		string text;

		public JSONData(string s) { kind = s == null ? Kind.Null : Kind.String; text = s; }
		public JSONData(bool b) { kind = Kind.Bool; text = b ? "true" : "false"; }
		internal JSONData(Kind kind, string text) { this.kind = kind; this.text = text; }

		public override string Value { get { return text ?? ""; } }

		internal override void SetData(JSONData data) { kind = data.kind; text = data.text; }

		internal override void Write(StringBuilder sb) { if (kind == Kind.String) WriteString(sb, text); else sb.Append(kind == Kind.Null ? "null" : text); }
	}

	/// <summary>
	/// What reading a missing key or index gives. Assigning through it (a value, a key, AsObject) first
	/// attaches a real node to the parent (which attaches its own parent if that was missing too).
	/// </summary>
	class JSONMissing : JSONNode
	{
		readonly JSONNode parent;
		readonly string key;
		readonly int index;
		JSONNode real;

		public JSONMissing(JSONNode parent, string key) { this.parent = parent; this.key = key; }
		public JSONMissing(JSONNode parent, int index) { this.parent = parent; this.index = index; }

		/// <summary>The node now at this place in the parent, if something has been put there since.</summary>
		JSONNode Real
		{
			get
			{
				if (real == null)
				{
					JSONNode current = key != null ? parent[key] : parent[index];
					if (!(current is JSONMissing)) real = current;
				}
				return real;
			}
		}

		JSONNode Attach(JSONNode node)
		{
			if (Real == null)
			{
				real = node;
				if (key != null) parent[key] = node;
				else parent[index] = node;
			}
			return real;
		}

		public override JSONNode this[string k]
		{
			get { return Real != null ? Real[k] : base[k]; }
			set { Attach(new JSONClass())[k] = value; }
		}

		public override JSONNode this[int i]
		{
			get { return Real != null ? Real[i] : base[i]; }
			set { Attach(new JSONArray())[i] = value; }
		}

		public override int Count { get { return Real != null ? Real.Count : 0; } }
		public override string Value { get { return Real != null ? Real.Value : ""; } }
		public override JSONArray AsArray { get { return Attach(new JSONArray()).AsArray; } }
		public override JSONClass AsObject { get { return Attach(new JSONClass()).AsObject; } }

		internal override void SetData(JSONData data) { if (Real != null) Real.SetData(data); else Attach(data); }

		internal override void Write(StringBuilder sb) { if (Real != null) Real.Write(sb); else sb.Append("null"); }
	}
}
