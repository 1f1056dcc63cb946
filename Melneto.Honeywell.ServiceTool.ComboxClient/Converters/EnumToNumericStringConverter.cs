/*
 * Writes an enum as its underlying value in unpadded uppercase hex and reads it back through Int64
 * hex parsing and Enum.ToObject. For example, 0x80000003 is written as "80000003".
 */
using Newtonsoft.Json;
using System;
using System.Globalization;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Converters
{
    internal class EnumToNumericStringConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var number = Convert.ToInt64(value);
            writer.WriteValue(number.ToString("X"));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // The current token must be a string, or the cast fails.
            var data = Int64.Parse((string)reader.Value, NumberStyles.HexNumber);
            return Enum.ToObject(objectType, data);
        }

        public override bool CanConvert(Type objectType)
        {
            throw new NotSupportedException();
        }
    }
}
