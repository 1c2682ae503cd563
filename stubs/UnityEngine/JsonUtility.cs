// Part of the Unity engine stand-in: JsonUtility (Unity's serializer rules: public and [SerializeField] fields).
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// This stub has no FromJsonOverwrite, which Unity's JsonUtility also offers for filling an
    /// existing object.
    /// </summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
                return "";
            StringBuilder sb = new StringBuilder();
            WriteObject(sb, obj, prettyPrint, 0, 0);
            return sb.ToString();
        }

        static void NewLine(StringBuilder sb, bool pretty, int indent)
        {
            if (!pretty)
                return;
            sb.Append('\n');
            sb.Append(' ', indent * 4);
        }

        static void WriteObject(StringBuilder sb, object obj, bool pretty, int indent, int depth)
        {
            sb.Append('{');
            bool first = true;
            if (depth <= Serialization.MaxDepth)
            {
                foreach (FieldInfo f in Serialization.SerializedFields(obj.GetType()))
                {
                    if (!first)
                        sb.Append(',');
                    first = false;
                    NewLine(sb, pretty, indent + 1);
                    WriteString(sb, f.Name);
                    sb.Append(pretty ? ": " : ":");
                    WriteValue(sb, f.GetValue(obj), f.FieldType, pretty, indent + 1, depth + 1);
                }
            }
            if (!first)
                NewLine(sb, pretty, indent);
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object value, Type type, bool pretty, int indent, int depth)
        {
            if (type == typeof(string))
            {
                WriteString(sb, (string)value ?? "");
                return;
            }
            if (type == typeof(bool))
            {
                sb.Append((bool)value ? "true" : "false");
                return;
            }
            if (type == typeof(float) || type == typeof(double))
            {
                string s = type == typeof(float) ? ((float)value).ToString("R", CultureInfo.InvariantCulture)
                    : ((double)value).ToString("R", CultureInfo.InvariantCulture);
                if (s.IndexOf('.') < 0 && s.IndexOf('E') < 0 && s.IndexOf('N') < 0 && s.IndexOf('I') < 0)
                    s += ".0";
                sb.Append(s);
                return;
            }
            if (type == typeof(char))
            {
                sb.Append(((int)(char)value).ToString(CultureInfo.InvariantCulture));
                return;
            }
            if (type.IsEnum)
            {
                sb.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
                return;
            }
            if (type.IsPrimitive)
            {
                sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
                return;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object o = value as Object;
                int id = o != null ? o.GetInstanceID() : 0;
                sb.Append("{\"instanceID\":").Append(id.ToString(CultureInfo.InvariantCulture)).Append('}');
                return;
            }
            Type element = Serialization.CollectionElement(type);
            if (element != null)
            {
                sb.Append('[');
                IList list = value as IList;
                if (list != null && list.Count > 0)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (i > 0)
                            sb.Append(',');
                        NewLine(sb, pretty, indent + 1);
                        WriteValue(sb, list[i], element, pretty, indent + 1, depth + 1);
                    }
                    NewLine(sb, pretty, indent);
                }
                sb.Append(']');
                return;
            }
            // a [Serializable] class or struct: a null class is written as its empty instance, as Unity does
            if (value == null)
            {
                if (depth > Serialization.MaxDepth)
                {
                    sb.Append("{}");
                    return;
                }
                value = Serialization.CreateInstance(type);
            }
            WriteObject(sb, value, pretty, indent, depth);
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < 0x20)
                            sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        else
                            sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        // ---- reading ----

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        /// <summary>Objects without a parameterless constructor are made uninitialized, then filled from the JSON.</summary>
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json))
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object obj = Serialization.CreateInstance(type);
            using (JsonDocument doc = Parse(json))
            {
                Populate(obj, doc.RootElement, 0);
            }
            Serialization.InitFields(obj);
            return obj;
        }

        static JsonDocument Parse(string json)
        {
            JsonDocument doc;
            try
            {
                doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
            if (doc.RootElement.ValueKind != JsonValueKind.Object)
            {
                doc.Dispose();
                throw new ArgumentException("JSON must represent an object type.");
            }
            return doc;
        }

        static void Populate(object target, JsonElement e, int depth)
        {
            if (e.ValueKind != JsonValueKind.Object || depth > Serialization.MaxDepth)
                return;
            foreach (FieldInfo f in Serialization.SerializedFields(target.GetType()))
            {
                if (e.TryGetProperty(f.Name, out JsonElement v))
                    f.SetValue(target, ReadValue(v, f.FieldType, f.GetValue(target), depth + 1));
            }
        }

        static object ReadValue(JsonElement e, Type type, object existing, int depth)
        {
            try
            {
                if (type == typeof(string))
                {
                    if (e.ValueKind == JsonValueKind.String)
                        return e.GetString();
                    if (e.ValueKind == JsonValueKind.Null)
                        return "";
                    return e.GetRawText();
                }
                if (type == typeof(bool))
                {
                    if (e.ValueKind == JsonValueKind.True)
                        return true;
                    if (e.ValueKind == JsonValueKind.False)
                        return false;
                    if (e.ValueKind == JsonValueKind.Number)
                        return e.GetDouble() != 0;
                    return existing;
                }
                if (type.IsEnum)
                {
                    if (e.ValueKind == JsonValueKind.Number)
                        return Enum.ToObject(type, e.TryGetInt64(out long l) ? l : (long)e.GetDouble());
                    if (e.ValueKind == JsonValueKind.String)
                        return Enum.Parse(type, e.GetString(), true);
                    return existing;
                }
                if (type.IsPrimitive)
                {
                    if (e.ValueKind == JsonValueKind.Number)
                    {
                        if (type == typeof(float))
                            return (float)e.GetDouble();
                        if (type == typeof(double))
                            return e.GetDouble();
                        if (type == typeof(ulong))
                            return e.TryGetUInt64(out ulong u) ? u : (ulong)e.GetDouble();
                        if (e.TryGetInt64(out long l))
                            return Convert.ChangeType(l, type, CultureInfo.InvariantCulture);
                        return Convert.ChangeType(Math.Truncate(e.GetDouble()), type, CultureInfo.InvariantCulture);
                    }
                    if (e.ValueKind == JsonValueKind.String)
                        return Convert.ChangeType(e.GetString(), type, CultureInfo.InvariantCulture);
                    return existing;
                }
                if (typeof(Object).IsAssignableFrom(type))
                {
                    if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("instanceID", out JsonElement idElement)
                        && idElement.TryGetInt32(out int id))
                        return FindByInstanceId(id, type);
                    return null;
                }
                Type element = Serialization.CollectionElement(type);
                if (element != null)
                {
                    int count = e.ValueKind == JsonValueKind.Array ? e.GetArrayLength() : 0;
                    IList list;
                    if (type.IsArray)
                        list = Array.CreateInstance(element, count);
                    else
                        list = (IList)Activator.CreateInstance(type);
                    if (count > 0)
                    {
                        int i = 0;
                        foreach (JsonElement item in e.EnumerateArray())
                        {
                            object value = ReadValue(item, element, DefaultOf(element), depth + 1);
                            if (type.IsArray)
                                list[i++] = value;
                            else
                                list.Add(value);
                        }
                    }
                    return list;
                }
                if (e.ValueKind != JsonValueKind.Object)
                    return existing;
                object obj = type.IsValueType ? (existing ?? Activator.CreateInstance(type)) : Serialization.CreateInstance(type);
                Populate(obj, e, depth);
                if (!type.IsValueType)
                    Serialization.InitFields(obj);
                return obj;
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is InvalidOperationException)
            {
                return existing;
            }
        }

        static object DefaultOf(Type t)
        {
            return t.IsValueType ? Activator.CreateInstance(t) : null;
        }

        static Object FindByInstanceId(int id, Type type)
        {
            if (id == 0)
                return null;
            foreach (GameObject go in EngineLoop.LiveObjects())
            {
                if (go.GetInstanceID() == id && type.IsInstanceOfType(go))
                    return go;
                foreach (Component c in go.components)
                    if (c.GetInstanceID() == id && type.IsInstanceOfType(c))
                        return c;
            }
            return null;
        }
    }
}
