/*
 * Holds a JSON value as a tree of nodes whose type field selects which member carries the data: f
 * for numbers, b for bools, str for strings, list for arrays and dict for objects. Nodes are built
 * by recursively converting MiniJSON's parse result, or any tree of object lists, string-keyed
 * dictionaries and scalars. They can also be assembled through Add and AddField, which turn a NULL
 * node into an array or object on first use. Print writes the tree back as JSON text through
 * MiniJSON, while ToString returns scalars as plain text.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using System.Text;
using System;

public class JSONObject
{
    #region fields

    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }
    /// <summary>
    /// Only the member matching type is meaningful; the others keep their defaults, so a NUMBER
    /// node has a null str.
    /// </summary>
    public float f;
    public bool b;
    public string str;

    List<JSONObject> _list;
    /// <summary>
    /// The list is created on first access, so reading list or dict on any node, even a scalar,
    /// allocates an empty collection instead of returning null.
    /// </summary>
    public List<JSONObject> list { get { return _list ?? (_list = new List<JSONObject>()); } }

    Dictionary<string, JSONObject> _dict;
    public Dictionary<string, JSONObject> dict {
        get {
            return _dict ?? (_dict = new Dictionary<string, JSONObject>());
        }
    }

    #endregion

    /// <summary>
    /// Defaults to NULL, which Add and AddField treat as not yet typed.
    /// </summary>
    public Type type = Type.NULL;

    public JSONObject() { }

    /// <summary>
    /// Parses through MiniJSON; a null result (JSON null, or text that is not JSON) gives NULL, and
    /// any other that is not a known scalar or list an OBJECT.
    /// </summary>
    public JSONObject(string jsonStr) : this(Json.Deserialize(jsonStr)) {}

    // Convert an object to its JSONObject equivalent
    public JSONObject(object obj) {
        // Every numeric type collapses into the single float f, so large integers lose precision:
        // a long 16777217 is stored as 16777216.
        if(obj is int || obj is float || obj is double || obj is long || obj is byte || obj is short || obj is uint || obj is sbyte || obj is ushort || obj is ulong) {
            type = Type.NUMBER;
            f = Convert.ToSingle(obj);
        } else if(obj is string) {
            type = Type.STRING;
            str = obj as string;
        } else if(obj is bool) {
            type = Type.BOOL;
            b = (bool)obj;
        } else if(obj is List<object>) {
            type = Type.ARRAY;
            List<object> items = obj as List<object>;
            // Nested lists and dictionaries are converted recursively, so the whole tree is built
            // at construction.
            foreach (object o in items) {
                JSONObject j = new JSONObject(o);
                list.Add(j);
            }
        } else {
            // Null stays NULL; anything else becomes an OBJECT, left empty for a value that is not a
            // dictionary.
            type = obj == null ? Type.NULL : Type.OBJECT;
            Dictionary<string, object> fields = obj as Dictionary<string, object>;
            if(fields == null) return;
            foreach (KeyValuePair<string, object> kvp in fields) {
                JSONObject j = new JSONObject(kvp.Value);
                dict[kvp.Key] = j;
            }
        }
    }

    /// <summary>
    /// The given nodes are added by reference, not copied, so later changes to them show through
    /// this array.
    /// </summary>
    public JSONObject(JSONObject[] objs)
    {
        type = Type.ARRAY;
        list.Clear();
        list.AddRange(objs);
    }

    /// <summary>
    /// Sets only the type; a STRING node made this way has a null str until it is assigned, as the
    /// Dictionary constructor below does.
    /// </summary>
    public JSONObject(Type t) {

        type = t;
    }

    /// <summary>
    /// Every value becomes a STRING child. dict.Add cannot meet a duplicate here, because the
    /// source dictionary's keys are unique.
    /// </summary>
    public JSONObject(Dictionary<string, string> dic)
    {
        type = Type.OBJECT;
        foreach (KeyValuePair<string, string> kvp in dic)
        {
            JSONObject j = new JSONObject(Type.STRING);
            j.str = kvp.Value;
            dict.Add(kvp.Key, j);
        }
    }

    public bool IsNull { get { return type == Type.NULL; } }

    public bool IsArray { get { return type == Type.ARRAY; } }

    /// <summary>
    /// Returns null both for a missing key and for any node that is not an OBJECT. A present key
    /// holding a NULL node returns that node, not null.
    /// </summary>
    public JSONObject GetField(string name) {

        if (type == Type.OBJECT && dict.ContainsKey(name))
        {
            return dict[name];
        }

        return null;
    }
    public void Add(bool val) {
        Add(new JSONObject(val));
    }
    public void Add(float val) {
        Add(new JSONObject(val));
    }
    public void Add(string val) {
        // The cast selects the object constructor; without it, the string constructor would parse
        // val as JSON text instead of storing it as a string.
        Add(new JSONObject((object)val));
    }
    public void Add(JSONObject obj) {
        if (type == Type.NULL) type = Type.ARRAY;//can make a list out of a field of null
        // Any other type, such as OBJECT or STRING, drops obj without any error.
        if (type == Type.ARRAY) {
            list.Add(obj);
        }
    }

    public void AddField(string name, bool val) {
        AddField(name, new JSONObject(val));
    }
    public void AddField(string name, float val) {
        AddField(name, new JSONObject(val));
    }
    public void AddField(string name, int val) {
        AddField(name, new JSONObject(val));
    }
    public void AddField(string name, string val) {
        // The cast avoids parsing val as JSON, as in Add(string).
        AddField(name, new JSONObject((object)val));
    }
    public void AddField(string name, JSONObject obj) {
        if (type == Type.NULL) type = Type.OBJECT;//can make an object out of a field of null
        if (type == Type.OBJECT) {
            // Dictionary.Add throws ArgumentException on a duplicate name, whereas the string
            // indexer's setter overwrites the entry.
            dict.Add(name, obj);
        }
    }

    /// <summary>
    /// Keeps only scalar children: strings as they are, and numbers and bools through ToString, so
    /// true becomes "True". Nested arrays, objects and NULL children are dropped, and a node that
    /// is not an OBJECT gives null.
    /// </summary>
    public Dictionary<string, string> ToDictionary() {
        if(type == Type.OBJECT) {
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach(KeyValuePair<string, JSONObject> entry in dict) {
                if(entry.Value.type == Type.STRING) result.Add(entry.Key, entry.Value.str);
                else if(entry.Value.type == Type.NUMBER) result.Add(entry.Key, entry.Value.f.ToString());
                else if(entry.Value.type == Type.BOOL) result.Add(entry.Key, entry.Value.b.ToString());
            }
            return result;
        }
        return null;
    }

    /// <summary>
    /// Reads past the end give null and writes past the end are ignored. A negative index passes
    /// the Count check, so List throws ArgumentOutOfRangeException.
    /// </summary>
    public JSONObject this[int index] {

        get {

            if (list.Count > index)
            {
                return list[index];
            }

            return null;
        }

        set {

            if (list.Count > index)
            {
                list[index] = value;
            }
        }
    }

    /// <summary>
    /// Reads return null for a missing key. The setter adds or overwrites without checking or
    /// changing type, so an entry set on a NULL node is stored but Print still gives "null".
    /// </summary>
    public JSONObject this[string name]
    {
        get {

            if (this.dict.Keys.Contains(name))
            {

                return this.dict[name];
            }

            return null;
        }

        set {
            this.dict[name] = value;
        }
    }

    /// <summary>
    /// Builds JSON text recursively. Scalars go through MiniJSON's serializer, and arrays and
    /// objects walk their children. OBJECT is the only type that falls through to PrintDict. For
    /// example, an OBJECT with key a holding STRING x and BOOL true prints {"a":["x",true]}.
    /// </summary>
    public string Print()
    {
        if (type == Type.NUMBER)
        {
            return Json.Serialize(f);
        }

        if (type == Type.BOOL)
        {
            return Json.Serialize(b);
        }

        if (type == Type.STRING)
        {
            return Json.Serialize(str);
        }

        if (type == Type.ARRAY)
        {
            return this.PrintList();
        }

        if (type == Type.NULL)
        {
            return "null";
        }

        return this.PrintDict();
    }

    private string PrintList()
    {
        var builder = new StringBuilder("[");
        // first suppresses the comma before the first element, so an empty list prints [] and two
        // elements print [a,b].
        bool first = true;

        foreach (JSONObject current in list) {

            if (!first)
            {
                builder.Append(",");
            }

            builder.Append(current.Print());
            first = false;
        }

        builder.Append("]");
        return builder.ToString();
    }

    private string PrintDict()
    {
        var builder = new StringBuilder("{");
        bool first = true;

        foreach (KeyValuePair<string, JSONObject> pair in dict) {

            if (!first)
            {
                builder.Append(",");
            }

            // Keys pass through Json.Serialize, so quotes and control characters in them are
            // escaped the same way as string values.
            builder.Append(Json.Serialize(pair.Key)).Append(":").Append(pair.Value.Print());
            first = false;
        }

        builder.Append("}");
        return builder.ToString();
    }

    /// <summary>
    /// Unlike Print, this returns strings without quotes: a STRING holding a gives a here, but "a"
    /// from Print.
    /// </summary>
    public override string ToString()
    {
        if (type == Type.NUMBER)
        {
            return this.f.ToString();
        }

        if (type == Type.BOOL)
        {
            return (b) ? "true" : "false";
        }

        if (type == Type.STRING)
        {
            return str;
        }

        if (type == Type.ARRAY)
        {
            return Json.Serialize(list);

        }

        if (type == Type.NULL)
        {
            return "null";
        }

        return Json.Serialize(dict);
    }
}
