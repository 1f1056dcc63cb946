/*
 * Holds the common request envelope of timestamp, command and optional recipe id; Newtonsoft.Json
 * writes them in that order because of their Order values, each through its attached converter.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Converters;
using Newtonsoft.Json;
using System;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model.Messages
{
	internal class ComboxRequestMessage
	{
		[JsonProperty("tstp", Order = 1)]
		[JsonConverter(typeof(UnixTimeStampDateTimeConverter))]
		public DateTime Timestamp { get; set; }

		[JsonProperty("cmd", Order = 2)]
		[JsonConverter(typeof(EnumToNumericStringConverter))]
		public Command Command { get; set; }

		/// <summary>
		/// Omitted from the JSON when null, so a request without a recipe sends no rcpid key.
		/// </summary>
		[JsonProperty("rcpid", Order = 3, NullValueHandling = NullValueHandling.Ignore)]
		public string? RecipeId { get; set; }

		public ComboxRequestMessage(DateTime timestamp, Command command, string? recipeId)
		{
			Timestamp = timestamp;
			Command = command;
			RecipeId = recipeId;
		}

	}
}
