/*
 * Request payload carrying the seek option for loading logged data under the "seek" key, through
 * EnumToNumericStringConverter.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Converters;
using Newtonsoft.Json;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model.Requests
{
	internal class LoadLoggedDataRequestData
	{
		[JsonProperty("seek", Required = Required.Always)]
		[JsonConverter(typeof(EnumToNumericStringConverter))]
		public LoadLoggedDataSeek Seek { get; set; }
	}
}
