/*
 * Deserializes one page of logged data: an unread count plus rows, each with a required timestamp
 * and a list of cells holding recipe id, value and validity.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Converters;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model.Responses
{
	internal class LoadLoggedDataResponseData : ResponseDataBase
	{
		[JsonProperty("unread")]
		[JsonConverter(typeof(IntToHexStringConverter))]
		public int Unread { get; set; }

		[JsonProperty("rows")]
		public List<LoggedDataRow> Rows { get; set; } = null!;

		/// <summary>
		/// Not part of the JSON, so it stays false unless code sets it after deserialization.
		/// </summary>
		[JsonIgnore]
		public bool NotCompleted { get; set; }
	}

	internal class LoggedDataRow
	{
		/// <summary>
		/// Required.Always, so a single row without a tstp key fails deserialization of the whole
		/// page.
		/// </summary>
		[JsonProperty("tstp", Required = Required.Always)]
		[JsonConverter(typeof(UnixTimeStampDateTimeConverter))]
		public DateTime Timestamp { get; set; }

		[JsonProperty("cols")]
		public List<LoggedDataCell> Cells { get; set; } = null!;
	}

	internal class LoggedDataCell
	{
		[JsonProperty("rcpid")]
		[JsonConverter(typeof(IntToHexStringConverter))]
		public int RcpId { get; set; }

		[JsonProperty("val")]
		[JsonConverter(typeof(IntToHexStringConverter))]
		public int Value { get; set; }

		/// <summary>
		/// Defaults to 1 when a cell has no "valid" key.
		/// </summary>
		[JsonProperty("valid")]
		[JsonConverter(typeof(IntToHexStringConverter))]
		public int Valid { get; set; } = 1;
	}
}
