/*
 * Request payload carrying a byte-array hash under the "hash" key. Because it is Required.Always,
 * serialization throws if it is left null.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Converters;
using Newtonsoft.Json;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model.Requests
{
	internal class SelectDbConfigurationRequestData
	{
		[JsonProperty("hash", Required = Required.Always)]
		[JsonConverter(typeof(ByteArrayToHexArrayStringConverter))]
		public byte[] Hash { get; set; } = null!;
	}
}
