// Stand-in for SimpleJSON: the parse and read calls the game makes, handed on to System.Text.Json.
// A missing key or index reads as an empty node.
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public class JSONNode
	{
		readonly JsonNode node_;

		public JSONNode(JsonNode node) { node_ = node; }

		public JSONNode this[string key] { get { return new JSONNode(node_ is JsonObject o ? o[key] : null); } }
		public JSONNode this[int index] { get { return new JSONNode(node_ is JsonArray a && index < a.Count ? a[index] : null); } }

		public int Count { get { return node_ is JsonArray a ? a.Count : node_ is JsonObject o ? o.Count : 0; } }

		public string Value { get { return node_ is JsonValue ? node_.ToString() : ""; } }

		public int AsInt { get { int n; return int.TryParse(Value, out n) ? n : 0; } }
	}

	public static class JSON
	{
		public static JSONNode Parse(string text) { return new JSONNode(JsonNode.Parse(text)); }
	}
}
