/*
 * Deserializes a reply holding a hash string and a database role. Both keys must be present and
 * non-null, or deserialization throws.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Converters;
using Newtonsoft.Json;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model.Responses
{
	internal class GetDbPasswordResponseData : ResponseDataBase
	{
		[JsonProperty("hash", Required = Required.Always)]
		[JsonConverter(typeof(StringToHexArrayStringConverter))]
		public string Hash { get; set; } = null!;

		[JsonProperty("role", Required = Required.Always)]
		[JsonConverter(typeof(EnumToNumericStringConverter))]
		public DatabaseRoleStatus Role { get; set; }
	}
}
