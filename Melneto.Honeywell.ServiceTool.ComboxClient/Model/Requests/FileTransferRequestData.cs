/*
 * Request payload naming the file to transfer under the "file" key, written through
 * EnumToNumericStringConverter.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Converters;
using Newtonsoft.Json;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model.Requests
{
	internal class FileTransferRequestData
	{
		[JsonProperty("file", Required = Required.Always)]
		[JsonConverter(typeof(EnumToNumericStringConverter))]
		public FileTransferType File { get; set; }
	}
}
