// Stands in for the JSONObject plug-in: an in-memory JSON tree (no text parsing).
using System.Collections.Generic;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	List<JSONObject> list = new List<JSONObject>();
	List<string> keys = new List<string>();
	public string str;
	public float n;

	public JSONObject() { }
	public JSONObject(Type t) { type = t; }

	public int Count { get { return list.Count; } }
	public bool HasField(string name) { return keys.Contains(name); }
	public JSONObject this[string name] { get { int i = keys.IndexOf(name); return i < 0 ? null : list[i]; } }
	public JSONObject this[int index] { get { return list[index]; } }

	public void Add(JSONObject obj)
	{
		if (type == Type.NULL) type = Type.ARRAY;
		list.Add(obj);
	}

	public void AddField(string name, JSONObject obj)
	{
		if (type == Type.NULL) type = Type.OBJECT;
		keys.Add(name);
		list.Add(obj);
	}
	public void AddField(string name, int val) { AddField(name, new JSONObject(Type.NUMBER) { n = val }); }
	public void AddField(string name, string val) { AddField(name, new JSONObject(Type.STRING) { str = val }); }
}
