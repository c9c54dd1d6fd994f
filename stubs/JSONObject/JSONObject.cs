// Stands in for the JSONObject library: a small JSON tree, parsed and printed through System.Text.Json.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	public List<JSONObject> list = new List<JSONObject>();
	public List<string> keys = new List<string>();
	public string str;
	public bool b;
	string num;

	public JSONObject() { }

	public JSONObject(string str) : this(str, -2, false, false) { }

	/// <summary>
	/// This stub ignores maxDepth, storeExcessLevels and strict and always parses the whole input,
	/// while the JSONObject library uses maxDepth to limit how deeply it parses.
	/// </summary>
	public JSONObject(string str, int maxDepth, bool storeExcessLevels, bool strict)
	{
		if (string.IsNullOrWhiteSpace(str)) return;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(str))
				Read(doc.RootElement);
		}
		catch (JsonException) { }
	}

	JSONObject(JsonElement e) { Read(e); }

	void Read(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				type = Type.OBJECT;
				foreach (JsonProperty p in e.EnumerateObject()) { keys.Add(p.Name); list.Add(new JSONObject(p.Value)); }
				break;
			case JsonValueKind.Array:
				type = Type.ARRAY;
				foreach (JsonElement i in e.EnumerateArray()) list.Add(new JSONObject(i));
				break;
			case JsonValueKind.String: type = Type.STRING; str = e.GetString(); break;
			case JsonValueKind.Number: type = Type.NUMBER; num = e.GetRawText(); break;
			case JsonValueKind.True: type = Type.BOOL; b = true; break;
			case JsonValueKind.False: type = Type.BOOL; b = false; break;
			default: type = Type.NULL; break;
		}
	}

	public JSONObject this[int index]
	{
		get { return index >= 0 && index < list.Count ? list[index] : null; }
	}

	public JSONObject GetField(string name)
	{
		if (type != Type.OBJECT) return null;
		int i = keys.IndexOf(name);
		return i < 0 ? null : list[i];
	}

	public void AddField(string name, string val)
	{
		JSONObject o = new JSONObject();
		if (val != null) { o.type = Type.STRING; o.str = val; }
		AddField(name, o);
	}

	public void AddField(string name, JSONObject obj)
	{
		if (type != Type.OBJECT)
		{
			if (type == Type.ARRAY) { for (int i = 0; i < list.Count; i++) keys.Add(i.ToString()); }
			type = Type.OBJECT;
		}
		keys.Add(name);
		list.Add(obj ?? new JSONObject());
	}

	public void Add(string val)
	{
		JSONObject o = new JSONObject();
		if (val != null) { o.type = Type.STRING; o.str = val; }
		Add(o);
	}

	public void Add(JSONObject obj)
	{
		if (type != Type.ARRAY && type != Type.OBJECT) type = Type.ARRAY;
		if (type == Type.OBJECT) keys.Add(list.Count.ToString());
		list.Add(obj ?? new JSONObject());
	}

	public override string ToString()
	{
		MemoryStream ms = new MemoryStream();
		using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			Write(w);
		return Encoding.UTF8.GetString(ms.ToArray());
	}

	void Write(Utf8JsonWriter w)
	{
		switch (type)
		{
			case Type.OBJECT:
				w.WriteStartObject();
				for (int i = 0; i < list.Count; i++) { w.WritePropertyName(keys[i]); list[i].Write(w); }
				w.WriteEndObject();
				break;
			case Type.ARRAY:
				w.WriteStartArray();
				foreach (JSONObject o in list) o.Write(w);
				w.WriteEndArray();
				break;
			case Type.STRING: w.WriteStringValue(str); break;
			case Type.NUMBER: w.WriteRawValue(num); break;
			case Type.BOOL: w.WriteBooleanValue(b); break;
			default: w.WriteNullValue(); break;
		}
	}
}
