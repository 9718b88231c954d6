// Small replacement for the MiniJSON library: objects as Hashtable, arrays as ArrayList, other values as strings; parsing by System.Text.Json.
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Json;

public class MiniJSON {
	public static string jsonEncode(object json) {
		using (var stream = new MemoryStream()) {
			using (var writer = new Utf8JsonWriter(stream))
				write(writer, json);
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	public static object jsonDecode(string json) {
		using (var document = JsonDocument.Parse(json))
			return read(document.RootElement);
	}

	static void write(Utf8JsonWriter writer, object value) {
		if (value is IDictionary) {
			writer.WriteStartObject();
			foreach (DictionaryEntry entry in (IDictionary)value) {
				writer.WritePropertyName(entry.Key.ToString());
				write(writer, entry.Value);
			}
			writer.WriteEndObject();
		} else if (value is IList) {
			writer.WriteStartArray();
			foreach (var item in (IList)value)
				write(writer, item);
			writer.WriteEndArray();
		} else {
			// Numbers and booleans are written as quoted strings here, unlike the library.
			writer.WriteStringValue(value.ToString());
		}
	}

	static object read(JsonElement element) {
		switch (element.ValueKind) {
			case JsonValueKind.Object:
				var table = new Hashtable();
				foreach (var property in element.EnumerateObject())
					table[property.Name] = read(property.Value);
				return table;
			case JsonValueKind.Array:
				var list = new ArrayList();
				foreach (var item in element.EnumerateArray())
					list.Add(read(item));
				return list;
			default:
				// Numbers, booleans and null decode as strings here; the library gives double,
				// bool and null.
				return element.ToString();
		}
	}
}
