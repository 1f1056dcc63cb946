/*
 * Extends the base request with a "data" key, written fourth after timestamp, command and recipe
 * id, carrying any command-specific payload object.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Converters;
using Newtonsoft.Json;
using System;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model.Messages
{
	internal class ComboxRequestDataMessage : ComboxRequestMessage
	{
		[JsonProperty("data", Order = 4)]
		public object Data { get; set; }

		public ComboxRequestDataMessage(DateTime timestamp, Command command, string recipeId, object data)
			: base(timestamp, command, recipeId)
		{
			Data = data;
		}
	}
}
