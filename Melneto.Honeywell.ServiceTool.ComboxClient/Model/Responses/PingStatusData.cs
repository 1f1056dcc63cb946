/*
 * Deserializes a ping reply. Assigning the raw status string decodes it at once into StatusFlags
 * through PingStatusFlagsObject.CreateFromStatus, then logs the decoded flags.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Converters;
using Melneto.Honeywell.ServiceTool.Logger;
using Newtonsoft.Json;
using System;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model.Responses
{
	internal class PingStatusData : ResponseDataBase
	{
		private string _status;

		[JsonProperty("status")]
		public string Status
		{
			get
			{
				return _status;
			}
			set
			{
				_status = value;
				StatusFlags = PingStatusFlagsObject.CreateFromStatus(value);
				Logger.Logger.Log_Action(this, $"Status: {StatusFlags}");
			}
		}

		[JsonProperty("version")]
		[JsonConverter(typeof(IntToHexStringConverter))]
		public int Version { get; set; }

		/// <summary>
		/// Kept out of JSON; it is null until Status is assigned or it is set directly.
		/// </summary>
		[JsonIgnore]
		public PingStatusFlagsObject StatusFlags { get; set; } = null!;
	}
}
