// Stand-in for the SimpleJSON parser (not served by NuGet): the members the game calls, handed on
// to System.Text.Json.
using System.Text.Json;

namespace SimpleJSON {

	public static class JSON {
		public static JSONNode Parse (string json) { return new JSONNode (JsonDocument.Parse (json).RootElement); }
	}

	public class JSONNode {
		readonly JsonElement element;
		public JSONNode (JsonElement element) { this.element = element; }

		public JSONNode this [string key] => new JSONNode (element.GetProperty (key));
		public JSONNode this [int index] => new JSONNode (element [index]);
		public JSONNode AsArray => this;
		public int Count => element.GetArrayLength ();
		public int AsInt => element.GetInt32 ();
		public float AsFloat => element.GetSingle ();
		public static implicit operator string (JSONNode node) => node.element.ToString ();
	}
}
