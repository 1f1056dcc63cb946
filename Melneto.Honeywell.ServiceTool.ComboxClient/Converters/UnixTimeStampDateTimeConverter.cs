/*
 * Writes a DateTime as the uppercase hex count of whole seconds since the Unix epoch, through
 * ToUnixTimestamp, and reads such a string back through DateTimeFromUnitTimestamp. A value that is
 * not a DateTime is written as null.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Globalization;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Converters
{
    internal class UnixTimeStampDateTimeConverter : DateTimeConverterBase
    {
        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
            if (value is DateTime dateTime)
            {
                var unixTimestamp = dateTime.ToUnixTimestamp().ToString("X");
                writer.WriteValue(unixTimestamp);
            }
            else
            {
                writer.WriteNull();
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            // Reading "3C" yields 60 seconds past the epoch; a negative parsed value makes the
            // extension throw ArgumentException.
            return Int64.Parse((string)reader.Value, NumberStyles.HexNumber).DateTimeFromUnitTimestamp();
        }
    }
}
