// Stand-in for the JSONObject plugin class: a JSON value built field by field (AddField keeps the
// order: keys[i] names list[i]) and written out by ToString.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }
	public Type type = Type.NULL;
	public List<JSONObject> list = new List<JSONObject>();
	public List<string> keys = new List<string>();
	public string str;
	public double n;
	public bool b;

	public JSONObject() { }
	public JSONObject(Type t) { type = t; }
	public static JSONObject StringObject(string value) { return new JSONObject(Type.STRING) { str = value }; }
	public static JSONObject Number(double value) { return new JSONObject(Type.NUMBER) { n = value }; }

	public int Count { get { return list.Count; } }
	public JSONObject this[int index] { get { return list[index]; } }
	public JSONObject this[string key] { get { return GetField(key); } }

	public void Add(JSONObject obj)
	{
		if (type == Type.NULL) type = Type.ARRAY;
		list.Add(obj);
	}
	/// <summary>
	/// A null obj becomes a field holding a null value here, whereas the plugin's AddField adds
	/// nothing for it; and here only a NULL value turns into an object, whereas the plugin also
	/// turns an array or other value into one.
	/// </summary>
	public void AddField(string name, JSONObject obj)
	{
		if (type == Type.NULL) type = Type.OBJECT;
		keys.Add(name);
		list.Add(obj ?? new JSONObject());
	}
	public void AddField(string name, string value) { AddField(name, value == null ? new JSONObject() : StringObject(value)); }
	public void AddField(string name, int value) { AddField(name, Number(value)); }
	public void AddField(string name, long value) { AddField(name, Number(value)); }
	public void AddField(string name, float value) { AddField(name, Number(value)); }
	public void AddField(string name, double value) { AddField(name, Number(value)); }
	public void AddField(string name, bool value) { AddField(name, new JSONObject(Type.BOOL) { b = value }); }
	public JSONObject GetField(string name)
	{
		int i = keys.IndexOf(name);
		return i < 0 ? null : list[i];
	}

	public override string ToString()
	{
		var sb = new StringBuilder();
		Write(sb);
		return sb.ToString();
	}
	void Write(StringBuilder sb)
	{
		switch (type)
		{
			case Type.STRING: Quote(sb, str); break;
			case Type.NUMBER: sb.Append(n.ToString("R", CultureInfo.InvariantCulture)); break;
			case Type.BOOL: sb.Append(b ? "true" : "false"); break;
			case Type.ARRAY:
				sb.Append('[');
				for (int i = 0; i < list.Count; i++) { if (i > 0) sb.Append(','); list[i].Write(sb); }
				sb.Append(']');
				break;
			case Type.OBJECT:
				sb.Append('{');
				for (int i = 0; i < list.Count; i++)
				{
					if (i > 0) sb.Append(',');
					Quote(sb, keys[i]);
					sb.Append(':');
					list[i].Write(sb);
				}
				sb.Append('}');
				break;
			default: sb.Append("null"); break;
		}
	}
	static void Quote(StringBuilder sb, string s)
	{
		sb.Append('"');
		foreach (char c in s)
		{
			if (c == '"' || c == '\\') sb.Append('\\').Append(c);
			else if (c == '\n') sb.Append("\\n");
			else if (c == '\r') sb.Append("\\r");
			else if (c == '\t') sb.Append("\\t");
			else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
			else sb.Append(c);
		}
		sb.Append('"');
	}
}
