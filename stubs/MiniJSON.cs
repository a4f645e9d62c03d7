// Stands in for the MiniJSON helper the native plug-ins ship: objects decode to Hashtable, arrays to
// ArrayList, numbers to double; text that is not JSON gives null. Hands on to Newtonsoft.Json.
using System.Collections;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class MiniJSON
{
	public static string jsonEncode(object json)
	{
		return JsonConvert.SerializeObject(json);
	}

	public static object jsonDecode(string json)
	{
		var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
		try { return toValue(JToken.ReadFrom(reader)); }
		catch (JsonException) { return null; }
	}

	static object toValue(JToken token)
	{
		switch (token.Type)
		{
		case JTokenType.Object:
			var table = new Hashtable();
			foreach (var p in (JObject)token)
				table[p.Key] = toValue(p.Value);
			return table;
		case JTokenType.Array:
			var list = new ArrayList();
			foreach (var v in token)
				list.Add(toValue(v));
			return list;
		case JTokenType.Integer:
		case JTokenType.Float:
			return (double)token;
		default:
			return ((JValue)token).Value;
		}
	}
}
