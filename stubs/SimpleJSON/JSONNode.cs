// Stands in for SimpleJSON: JSONNode, a node of a JSON tree parsed by System.Text.Json, read by
// field name and as text.
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONNode
	{
		readonly Dictionary<string, JSONNode> m_Fields;
		readonly string m_Value;

		JSONNode(JsonElement e)
		{
			if (e.ValueKind == JsonValueKind.Object)
			{
				m_Fields = new Dictionary<string, JSONNode>();
				foreach (var p in e.EnumerateObject()) m_Fields[p.Name] = new JSONNode(p.Value);
			}
			else if (e.ValueKind == JsonValueKind.String)
				m_Value = e.GetString();
			else if (e.ValueKind != JsonValueKind.Null && e.ValueKind != JsonValueKind.Undefined)
				m_Value = e.GetRawText();
		}

		public static JSONNode Parse(string json)
		{
			using (var doc = JsonDocument.Parse(json))
				return new JSONNode(doc.RootElement);
		}

		public JSONNode this[string name]
		{
			get
			{
				JSONNode node;
				return m_Fields != null && m_Fields.TryGetValue(name, out node) ? node : null;
			}
		}

		/// <summary>The text of a string or number node, the raw JSON of an array, null for others.</summary>
		public string Value { get { return m_Value; } }
	}
}
