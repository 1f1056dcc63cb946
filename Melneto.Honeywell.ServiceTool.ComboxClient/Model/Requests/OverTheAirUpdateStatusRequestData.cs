/*
 * Request payload carrying the action of an over-the-air update status command under the "action"
 * key, written through EnumToNumericStringConverter.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Converters;
using Newtonsoft.Json;
using System;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model.Requests
{
	internal class OverTheAirUpdateStatusRequestData
	{
		[JsonProperty("action", Required = Required.Always)]
		[JsonConverter(typeof(EnumToNumericStringConverter))]
		public OverTheAirUpdateStatusAction Action { get; set; }
	}
}
