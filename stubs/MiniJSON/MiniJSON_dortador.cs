// Stand-in for an outside JSON helper: jsonDecode and jsonEncode, as the game calls them, over
// System.Text.Json. Objects decode to Hashtable (Contains(key), dict["key"] gives null when
// absent), arrays to ArrayList, numbers to double, true/false to bool; invalid JSON gives null.
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Text.Json;

public static class MiniJSON_dortador
{
    public static object jsonDecode(string json)
    {
        if (json == null) return null;
        try
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return ToObject(document.RootElement);
            }
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static object ToObject(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                Hashtable table = new Hashtable();
                foreach (JsonProperty p in e.EnumerateObject()) table[p.Name] = ToObject(p.Value);
                return table;
            case JsonValueKind.Array:
                ArrayList list = new ArrayList();
                foreach (JsonElement item in e.EnumerateArray()) list.Add(ToObject(item));
                return list;
            case JsonValueKind.String:
                return e.GetString();
            case JsonValueKind.Number:
                return e.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }

    /// <summary>Dictionaries, lists and arrays, strings, bools, numbers and null as JSON; null for
    /// anything else.</summary>
    public static string jsonEncode(object json)
    {
        StringBuilder sb = new StringBuilder();
        return Append(json, sb) ? sb.ToString() : null;
    }

    private static bool Append(object value, StringBuilder sb)
    {
        if (value == null)
        {
            sb.Append("null");
            return true;
        }
        string s = value as string;
        if (s != null || value is char)
        {
            sb.Append(JsonSerializer.Serialize(s ?? value.ToString()));
            return true;
        }
        if (value is bool)
        {
            sb.Append((bool)value ? "true" : "false");
            return true;
        }
        IDictionary dictionary = value as IDictionary;
        if (dictionary != null)
        {
            sb.Append('{');
            bool first = true;
            foreach (DictionaryEntry entry in dictionary)
            {
                if (!first) sb.Append(',');
                first = false;
                sb.Append(JsonSerializer.Serialize(entry.Key.ToString())).Append(':');
                if (!Append(entry.Value, sb)) return false;
            }
            sb.Append('}');
            return true;
        }
        IList list = value as IList;
        if (list != null)
        {
            sb.Append('[');
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0) sb.Append(',');
                if (!Append(list[i], sb)) return false;
            }
            sb.Append(']');
            return true;
        }
        if (value is double || value is float)
        {
            double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            if (double.IsNaN(d) || double.IsInfinity(d)) return false;
            sb.Append(d.ToString("R", CultureInfo.InvariantCulture));
            return true;
        }
        if (value is int || value is long || value is short || value is byte || value is sbyte
            || value is uint || value is ulong || value is ushort || value is decimal)
        {
            sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            return true;
        }
        return false;
    }
}
