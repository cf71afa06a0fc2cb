// A small working replacement of the SimpleJSON plug-in, not SimpleJSON itself: the parsing is handed on to System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON) { return new JSONNode(JsonDocument.Parse(aJSON).RootElement); }
	}

	public class JSONNode
	{
		readonly JsonElement m_element;
		public JSONNode(JsonElement element) { m_element = element; }

		public JSONNode this[int aIndex] { get { return new JSONNode(m_element[aIndex]); } }
		/// <summary>
		/// A missing key throws here; SimpleJSON returns a placeholder node instead.
		/// </summary>
		public JSONNode this[string aKey] { get { return new JSONNode(m_element.GetProperty(aKey)); } }
		public JSONArray AsArray { get { return new JSONArray(m_element); } }

		public int Count
		{
			get
			{
				if (m_element.ValueKind == JsonValueKind.Array) return m_element.GetArrayLength();
				int n = 0;
				if (m_element.ValueKind == JsonValueKind.Object) foreach (var p in m_element.EnumerateObject()) n++;
				return n;
			}
		}

		public static implicit operator string(JSONNode d)
		{
			return d.m_element.ValueKind == JsonValueKind.String ? d.m_element.GetString() : d.m_element.GetRawText();
		}
	}

	public class JSONArray : JSONNode
	{
		public JSONArray(JsonElement element) : base(element) {}
	}
}
