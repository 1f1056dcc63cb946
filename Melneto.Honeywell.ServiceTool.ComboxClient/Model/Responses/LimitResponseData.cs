/*
 * Keeps the min and max limits as raw strings and parses them as hex on every read. DataType is
 * internal and has no JsonProperty, so it is not filled from JSON; it must be set before Min or
 * Max is read.
 */
using Newtonsoft.Json;
using System;
using Melneto.Honeywell.ServiceTool.ComboxClient.Extensions;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model.Responses
{
	internal class LimitResponseData : ResponseDataBase
	{
		/// <summary>
		/// A string that is missing or does not parse yields 0 here.
		/// </summary>
		public int Min => (DataType.IsSigned() ? ParseSignedHexValueFromString(RawMin, DataType) : ParseHexValueFromString(RawMin)) ?? 0;

		[JsonProperty("min")]
		public string RawMin { get; set; } = null!;

		public int Max => (DataType.IsSigned() ? ParseSignedHexValueFromString(RawMax, DataType) : ParseHexValueFromString(RawMax)) ?? 0;

		[JsonProperty("max")]
		public string RawMax { get; set; } = null!;

		internal Type DataType { get; set; } = null!;
	}
}
