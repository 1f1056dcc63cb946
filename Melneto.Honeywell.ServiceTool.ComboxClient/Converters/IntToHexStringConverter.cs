/*
 * Converts an int to an unpadded uppercase hex string and back, so 255 is written as "FF". It must
 * be attached explicitly because CanConvert throws.
 */
using Newtonsoft.Json;
using System;
using System.Globalization;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Converters
{
    internal class IntToHexStringConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(Convert.ToInt32(value).ToString("X"));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Hex parsing into Int32 reads "FFFFFFFF" as -1.
            return Int32.Parse((string)reader.Value, NumberStyles.HexNumber);
        }

        public override bool CanConvert(Type objectType)
        {
            throw new NotSupportedException();
        }
    }
}
