/*
 * Serializes a byte array as a JSON array of two-digit uppercase hex strings and parses such an
 * array back. JSON null maps to a null array in both directions. CanConvert throws, so the
 * converter works only when it is attached explicitly to a member or type, not when it is found by
 * lookup.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Converters
{
    internal class ByteArrayToHexArrayStringConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var param = value as byte[];
            if (param == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (var byt in param)
            {
                // X2 pads to two digits, so byte 10 becomes "0A" and 255 becomes "FF".
                writer.WriteValue(byt.ToString("X2"));
            }
            writer.WriteEndArray();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            if (reader.TokenType == JsonToken.StartArray)
            {
                var byteList = new List<byte>();

                reader.Read();
                // Consumes string tokens until a non-string appears; anything other than EndArray
                // then falls through to FormatException.
                while (reader.TokenType == JsonToken.String)
                {
                    byteList.Add(Byte.Parse((string)reader.Value, NumberStyles.HexNumber));
                    reader.Read();
                }

                if (reader.TokenType == JsonToken.EndArray)
                {
                    return byteList.ToArray();
                }
            }
            throw new FormatException();
        }

        public override bool CanConvert(Type objectType)
        {
            throw new NotSupportedException();
        }
    }
}
