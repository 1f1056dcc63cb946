/*
 * Provides hex parsing helpers for response payloads. The parsers report bad input as null instead
 * of throwing.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Extensions;
using System;
using System.Globalization;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model.Responses
{
	internal abstract class ResponseDataBase
	{
		protected long? ParseHexTimestampFromString(string? text)
		{
			// HexNumber accepts no "0x" prefix and no sign, so "0x1A" or "-1" give null rather
			// than a number.
			return long.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out long value) ? value : (long?)null;
		}

		internal static int? ParseHexValueFromString(string? text)
		{
			// Hex digits are read as a 32-bit pattern, so "FFFFFFFF" gives -1, while nine digits
			// overflow and give null.
			return int.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int value) ? value : (int?)null;
		}

		internal static int? ParseSignedHexValueFromString(string? text, Type dataType)
		{
			int? result = null;
			try
			{
				int textLength = text?.Length ?? 0;

				// The declared width sets where the sign bit is: "FF" as sbyte is -1 and "FFFF" as
				// short is -1. Longer text falls through to Int32, so "0FF" as sbyte gives 255.
				if (dataType == typeof(sbyte) && textLength <= 2)
				{
					result = Convert.ToSByte(text, 16);
				}
				else if (dataType == typeof(short) && textLength <= 4)
				{
					result = Convert.ToInt16(text, 16);
				}
				else
				{
					result = Convert.ToInt32(text, 16);
				}
			}
			catch { }

			// A conversion error such as a non-hex character or an overflow is swallowed and
			// leaves null. Null text reaches the Convert methods, which return 0 for it.
			return result;
		}
	}
}
