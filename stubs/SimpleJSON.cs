// Stand-in for SimpleJSON, the JSON library: a read-only node over System.Text.Json.
using System.Text.Json;

namespace SimpleJSON {
	public class JSONNode {
		private JsonElement element;

		private JSONNode(JsonElement element) {
			this.element = element;
		}

		public static JSONNode Parse(string json) {
			return new JSONNode(JsonDocument.Parse(json).RootElement.Clone());
		}

		public JSONNode this[string key] {
			get {
				JsonElement child;
				return element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out child) ? new JSONNode(child) : null;
			}
		}

		public JSONNode this[int index] {
			get { return new JSONNode(element[index]); }
		}

		public int Count {
			// An object gives 0 here, while in SimpleJSON an object's Count is its number of keys.
			get { return element.ValueKind == JsonValueKind.Array ? element.GetArrayLength() : 0; }
		}

		public string Value {
			get { return element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText(); }
		}

		public int AsInt {
			get { int i; return int.TryParse(Value, out i) ? i : 0; }
		}

		public override string ToString() {
			return element.GetRawText();
		}

		public static implicit operator string(JSONNode node) {
			return node == null ? null : node.Value;
		}
	}
}
