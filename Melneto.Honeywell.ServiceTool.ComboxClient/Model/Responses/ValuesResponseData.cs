/*
 * Turns a values response into typed ComboxValue objects. The device sends one of two hex string
 * lists: plain values under "val", or alternating timestamp and value entries under "tstp_val".
 * GetValues checks that exactly one list is present, then parses each entry with the signed or
 * unsigned helper from ResponseDataBase, chosen by dataType. DisallowNull allows either key to be
 * absent but rejects an explicit null.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.ComboxClient.Extensions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model.Responses
{
	internal class ValuesResponseData : ResponseDataBase
	{
		[JsonProperty("val", Required = Required.DisallowNull)]
		public List<string?> Values { get; set; } = null!;

		[JsonProperty("tstp_val", Required = Required.DisallowNull)]
		public List<string?> TimestampValues { get; set; } = null!;

		public IList<T>? GetValues<T>(Type dataType) where T : ComboxValue
		{
			// Both lists present, or both absent, is rejected as malformed.
			if ((Values == null) == (TimestampValues == null))
			{
				throw new FormatException("Response doesn't contains valid Data section.");
			}

			List<string?>? values = Values ?? TimestampValues;

			if (values == null)
			{
				return null;
			}

			// Asking for timestamped values from a plain "val" list throws.
			if (typeof(T) == typeof(ComboxTimestampValue) && TimestampValues == null)
			{
				throw new InvalidOperationException("Response from device not support value with timestamp.");
			}

			var result = new List<T>();
			// Pairs advance by 2: entries 0 and 1 form the first pair, 2 and 3 the next. The
			// timestamped list must therefore have an even length, since each step also reads
			// index i + 1.
			for (int i = 0; i < values.Count; i += Values != null ? 1 : 2)
			{
				object? value = null;
				if (Values != null)
				{
					var currentValue = dataType.IsSigned() ? ParseSignedHexValueFromString(values[i], dataType) : ParseHexValueFromString(values[i]);
					// Plain values are also wrapped in ComboxTimestampValue, with Timestamp left
					// unset.
					if (currentValue != null)
						value = new ComboxTimestampValue { Value = currentValue.Value };
				}
				else
				{
					// The timestamp is parsed as a 64-bit hex number before conversion to
					// DateTime.
					var timestamp = ParseHexTimestampFromString(values[i]);
					var currentValue = dataType.IsSigned() ? ParseSignedHexValueFromString(values[i + 1], dataType) : ParseHexValueFromString(values[i + 1]);

					if (currentValue != null && timestamp != null)
						value = new ComboxTimestampValue { Timestamp = ((long)timestamp).DateTimeFromUnitTimestamp(), Value = currentValue.Value };
				}

				// An entry whose value, or pair whose timestamp or value, fails to parse is
				// skipped silently, so the result can be shorter than the input list.
				if (value != null)
				{
					result.Add((T)value);
				}
			}


			return result;
		}
	}
}
