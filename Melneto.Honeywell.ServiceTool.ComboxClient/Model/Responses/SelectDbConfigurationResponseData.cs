using Melneto.Honeywell.ServiceTool.ComboxClient.Converters;
using Newtonsoft.Json;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model.Responses
{
	internal class SelectDbConfigurationResponseData : ResponseDataBase
	{
		[JsonProperty("config")]
		[JsonConverter(typeof(IntToHexStringConverter))]
		public int Config { get; set; }

		[JsonProperty("default")]
		[JsonConverter(typeof(EnumToNumericStringConverter))]
		public DefaultConfigurationRoleStatus Default { get; set; }
	}
}
