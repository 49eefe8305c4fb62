// Replaces SimpleJson's static SimpleJson class: JSON text to JsonObject/JsonArray/long/double/string/bool and back (via Newtonsoft).
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJson
{
    public static class SimpleJson
    {
        public static string SerializeObject(object json)
        {
            return JsonConvert.SerializeObject(json, Formatting.None);
        }

        /// <summary>
        /// Malformed text throws Newtonsoft's JsonReaderException here, where SimpleJson throws a
        /// SerializationException.
        /// </summary>
        public static object DeserializeObject(string json)
        {
            var settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
            return Convert(JsonConvert.DeserializeObject<JToken>(json, settings));
        }

        static object Convert(JToken token)
        {
            if (token == null) return null;
            switch (token.Type)
            {
                case JTokenType.Object:
                    var o = new JsonObject();
                    foreach (var p in ((JObject)token).Properties()) o[p.Name] = Convert(p.Value);
                    return o;
                case JTokenType.Array:
                    var a = new JsonArray();
                    a.AddRange(token.Select(Convert));
                    return a;
                case JTokenType.Integer:
                    return token.Value<long>();
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
