// Stand-in for the MiniJSON plugin (not in the repo): decodes to Hashtable/ArrayList/string/double/bool
// as its callers cast them, encodes those back; the parsing is handed on to System.Text.Json.
using System.Collections;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

/// <summary>
/// Malformed JSON text decodes to null rather than throwing, JSON null and values of other kinds
/// decode to null, a null value encodes to "null", and enums encode as their integer value.
/// </summary>
public static class MiniJSON
{
    public static object JsonDecode(string json)
    {
        try { return Convert(JsonNode.Parse(json)); }
        catch (JsonException) { return null; }
    }

    public static string JsonEncode(object value)
    {
        return ToNode(value)?.ToJsonString() ?? "null";
    }

    static object Convert(JsonNode node)
    {
        if (node is JsonObject o)
        {
            var h = new Hashtable();
            foreach (var p in o) h[p.Key] = Convert(p.Value);
            return h;
        }
        if (node is JsonArray a) return new ArrayList(a.Select(Convert).ToArray());
        if (node is JsonValue v)
        {
            var e = v.GetValue<JsonElement>();
            switch (e.ValueKind)
            {
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
            }
        }
        return null;
    }

    static JsonNode ToNode(object value)
    {
        if (value == null) return null;
        if (value is IDictionary d)
        {
            var o = new JsonObject();
            foreach (DictionaryEntry e in d) o[e.Key.ToString()] = ToNode(e.Value);
            return o;
        }
        if (value is IEnumerable list && !(value is string))
        {
            var a = new JsonArray();
            foreach (var item in list) a.Add(ToNode(item));
            return a;
        }
        return JsonValue.Create(value is System.Enum ? System.Convert.ToInt32(value) : value);
    }
}
