// Part of the Anti-Cheat Toolkit replacement: writes and reads Obscured values as plain JSON numbers.
using System;
using Newtonsoft.Json;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Reads a JSON null as zero and any number through double, so a fraction read into an
    /// ObscuredInt is truncated.
    /// </summary>
    public class ObscuredJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(ObscuredInt) || objectType == typeof(ObscuredFloat);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is ObscuredInt) writer.WriteValue((int)(ObscuredInt)value);
            else writer.WriteValue((float)(ObscuredFloat)value);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            double number = reader.TokenType == JsonToken.Null ? 0 : Convert.ToDouble(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
            if (objectType == typeof(ObscuredInt)) return (ObscuredInt)(int)number;
            return (ObscuredFloat)(float)number;
        }
    }
}
