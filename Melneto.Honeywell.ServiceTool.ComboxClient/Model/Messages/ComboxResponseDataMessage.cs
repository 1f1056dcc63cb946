/*
 * Adds a typed "data" payload to a response; T must derive from ResponseDataBase and have a
 * parameterless constructor.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Model.Responses;
using Newtonsoft.Json;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model.Messages
{
	internal class ComboxResponseDataMessage<T> : ComboxResponseMessage
		where T : ResponseDataBase, new()
	{
		[JsonProperty("data")]
		public T Data { get; set; } = null!;
	}
}
