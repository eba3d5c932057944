// Stand-in for Facebook.MiniJSON.Json of the Facebook SDK for Unity: Deserialize hands on to
// System.Text.Json. Objects come back as Dictionary<string, object>, arrays as List<object>,
// numbers as long (or double when not whole), and text that is not JSON as null.
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if(json == null) return null;

			try
			{
				using(JsonDocument document = JsonDocument.Parse(json))
				{
					return _ToObject(document.RootElement);
				}
			}
			catch(JsonException)
			{
				return null;
			}
		}

		private static object _ToObject(JsonElement element)
		{
			switch(element.ValueKind)
			{
			case JsonValueKind.Object:
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				foreach(JsonProperty property in element.EnumerateObject())
					dictionary[property.Name] = _ToObject(property.Value);
				return dictionary;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach(JsonElement item in element.EnumerateArray())
					list.Add(_ToObject(item));
				return list;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				long whole;
				if(element.TryGetInt64(out whole)) return whole;
				return element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}
	}
}
