/*
 * Request payload carrying one integer recipe value under the "val" key, written through
 * IntToHexStringConverter.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Converters;
using Newtonsoft.Json;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model.Requests
{
	internal class SetRecipeValueRequestData
	{
		[JsonProperty("val")]
		[JsonConverter(typeof(IntToHexStringConverter))]
		public int Value { get; set; }
	}
}
