/*
 * Deserializes an over-the-air update status reply: a progress status, which ToFirmwareUpdateError
 * can map to an error value, and an integer progress read through IntToHexStringConverter.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Converters;
using Newtonsoft.Json;
using System;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model.Responses
{
	internal class OverTheAirUpdateStatusData : ResponseDataBase
	{
		[JsonProperty("status")]
		[JsonConverter(typeof(EnumToNumericStringConverter))]
		public OverTheAirUpdateProgressStatus Status { get; set; }

		[JsonProperty("progress")]
		[JsonConverter(typeof(IntToHexStringConverter))]
		public int Progress { get; set; }
	}
}
