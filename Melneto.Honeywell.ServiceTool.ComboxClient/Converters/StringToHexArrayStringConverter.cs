/*
 * Serializes a string as a JSON array of two-digit uppercase hex strings, one for each UTF-8 byte.
 * On read it collects the bytes and decodes them as UTF-8. Null maps to JSON null in both
 * directions, and any token sequence other than an array of strings closed by EndArray raises
 * FormatException.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Converters
{
    internal class StringToHexArrayStringConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {   
            var param = value as string;
            if (param == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            // Encoding works per byte, not per character: "é" becomes two entries, "C3" and "A9",
            // while "A" becomes "41".
            foreach (var aux in System.Text.Encoding.UTF8.GetBytes(param).Select(x => x.ToString("X2")))
            {
                writer.WriteValue(aux);
            }
            writer.WriteEndArray();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            if (reader.TokenType == JsonToken.StartArray)
            {
                var byteList = new List<byte>();

                reader.Read();
                while (reader.TokenType == JsonToken.String)
                {
                    byteList.Add(Byte.Parse((string)reader.Value, NumberStyles.HexNumber));
                    reader.Read();
                }

                if (reader.TokenType == JsonToken.EndArray)
                {
                    var data = byteList.ToArray();
                    // Decoding all collected bytes as one block keeps multibyte characters intact,
                    // even though each byte arrived as a separate element.
                    return System.Text.Encoding.UTF8.GetString(data, 0, data.Length);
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
