// Stands in for the JSONObject library (a JSON tree for Unity): parses JSON text, through
// System.Text.Json, into a tree of JSONObject nodes read through type, str, n, b, list, keys,
// GetField and the indexers; builds objects through the string indexer; prints JSON with ToString.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	/// <summary>Values of an ARRAY, or the values of an OBJECT in the order of <see cref="keys"/>.</summary>
	public List<JSONObject> list;
	/// <summary>Field names of an OBJECT.</summary>
	public List<string> keys;
	public string str;
	public double n;
	public bool b;

	/// <summary>An empty node; it becomes an OBJECT when a field is set through the indexer.</summary>
	public JSONObject() { }

	/// <summary>Parses JSON text. Text that is not JSON leaves a NULL node.</summary>
	public JSONObject(string json)
	{
		if (string.IsNullOrEmpty(json)) return;
		try
		{
			using (var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
				Read(doc.RootElement);
		}
		catch (JsonException)
		{
			type = Type.NULL;
		}
	}

	JSONObject(JsonElement e) { Read(e); }

	void Read(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				type = Type.OBJECT;
				list = new List<JSONObject>();
				keys = new List<string>();
				foreach (var p in e.EnumerateObject())
				{
					keys.Add(p.Name);
					list.Add(new JSONObject(p.Value));
				}
				break;
			case JsonValueKind.Array:
				type = Type.ARRAY;
				list = new List<JSONObject>();
				foreach (var v in e.EnumerateArray()) list.Add(new JSONObject(v));
				break;
			case JsonValueKind.String:
				type = Type.STRING;
				str = e.GetString();
				break;
			case JsonValueKind.Number:
				type = Type.NUMBER;
				n = e.GetDouble();
				break;
			case JsonValueKind.True:
			case JsonValueKind.False:
				type = Type.BOOL;
				b = e.GetBoolean();
				break;
			default:
				type = Type.NULL;
				break;
		}
	}

	/// <summary>A STRING node holding the text as it is (not parsed).</summary>
	public static implicit operator JSONObject(string value)
	{
		return new JSONObject { type = Type.STRING, str = value };
	}

	/// <summary>Number of values of an ARRAY or OBJECT, -1 for any other node.</summary>
	public int Count { get { return list == null ? -1 : list.Count; } }

	/// <summary>The named field of an OBJECT, or null when there is none.</summary>
	public JSONObject GetField(string name)
	{
		if (type != Type.OBJECT || keys == null) return null;
		int i = keys.IndexOf(name);
		return i < 0 ? null : list[i];
	}

	public JSONObject this[int index]
	{
		get { return list != null && index >= 0 && index < list.Count ? list[index] : null; }
		set { list[index] = value; }
	}

	public JSONObject this[string name]
	{
		get { return GetField(name); }
		set
		{
			if (type != Type.OBJECT)
			{
				type = Type.OBJECT;
				list = new List<JSONObject>();
				keys = new List<string>();
			}
			int i = keys.IndexOf(name);
			if (i < 0)
			{
				keys.Add(name);
				list.Add(value);
			}
			else
				list[i] = value;
		}
	}

	/// <summary>The string, number and bool fields of an OBJECT as text; other fields are left out.</summary>
	public Dictionary<string, string> ToDictionary()
	{
		var result = new Dictionary<string, string>();
		if (type != Type.OBJECT) return result;
		for (int i = 0; i < list.Count; i++)
		{
			var v = list[i];
			if (v == null) continue;
			switch (v.type)
			{
				case Type.STRING: result[keys[i]] = v.str; break;
				case Type.NUMBER: result[keys[i]] = v.n.ToString(CultureInfo.InvariantCulture); break;
				case Type.BOOL: result[keys[i]] = v.b ? "true" : "false"; break;
			}
		}
		return result;
	}

	/// <summary>The node as JSON text.</summary>
	public override string ToString()
	{
		using (var stream = new MemoryStream())
		{
			using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				Write(writer);
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	void Write(Utf8JsonWriter w)
	{
		switch (type)
		{
			case Type.OBJECT:
				w.WriteStartObject();
				for (int i = 0; i < list.Count; i++)
				{
					w.WritePropertyName(keys[i]);
					if (list[i] == null) w.WriteNullValue();
					else list[i].Write(w);
				}
				w.WriteEndObject();
				break;
			case Type.ARRAY:
				w.WriteStartArray();
				foreach (var v in list)
				{
					if (v == null) w.WriteNullValue();
					else v.Write(w);
				}
				w.WriteEndArray();
				break;
			case Type.STRING: w.WriteStringValue(str); break;
			case Type.NUMBER: w.WriteNumberValue(n); break;
			case Type.BOOL: w.WriteBooleanValue(b); break;
			default: w.WriteNullValue(); break;
		}
	}
}
