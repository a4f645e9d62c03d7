// Stands in for the JsonFx JSON library: JsonReader / JsonWriter hand on to Newtonsoft.Json,
// which reads and writes the public fields of the callers' classes.
using Newtonsoft.Json;

namespace JsonFx.Json
{
	public static class JsonReader
	{
		public static T Deserialize<T>(string value)
		{
			return JsonConvert.DeserializeObject<T>(value);
		}
	}

	public static class JsonWriter
	{
		public static string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value);
		}
	}
}
