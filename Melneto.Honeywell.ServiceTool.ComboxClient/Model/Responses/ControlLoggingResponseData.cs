/*
 * Deserializes the device's reply to a logging-control request. Status and space must be present
 * and non-null, or Newtonsoft.Json throws. The timestamp and the version, configuration and boiler
 * fields are optional and stay null when absent; they use the same keys as
 * ControlLoggingRequestData.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.ComboxClient.Converters;
using Newtonsoft.Json;
using System;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model.Responses
{
	internal class ControlLoggingResponseData : ResponseDataBase
	{
		[JsonProperty("status", Required = Required.Always)]
		[JsonConverter(typeof(EnumToNumericStringConverter))]
		public ControlLoggingStatus Status { get; set; }

		[JsonProperty("space", Required = Required.Always)]
		[JsonConverter(typeof(IntToHexStringConverter))]
		public int Space { get; set; }

		/// <summary>
		/// The property is nullable and uses Required.Default, so a missing key and an explicit
		/// null both leave it null; the following optional fields behave the same way.
		/// </summary>
		[JsonProperty("tstp", Required = Required.Default)]
		[JsonConverter(typeof(UnixTimeStampDateTimeConverter))]
		public DateTime? Timestamp { get; set; }

		[JsonProperty("dbver", Required = Required.Default)]
		[JsonConverter(typeof(IntToHexStringConverter))]
		public int? DatabaseVersion { get; set; }

		[JsonProperty("dbcfg", Required = Required.Default)]
		[JsonConverter(typeof(IntToHexStringConverter))]
		public int? DatabaseConfiguration { get; set; }

		[JsonProperty("appver", Required = Required.Default)]
		[JsonConverter(typeof(IntToHexStringConverter))]
		public int? ApplicationVersion { get; set; }

		[JsonProperty("brand", Required = Required.Default)]
		[JsonConverter(typeof(IntToHexStringConverter))]
		public int? BoilerBrand { get; set; }

		[JsonProperty("type", Required = Required.Default)]
		[JsonConverter(typeof(IntToHexStringConverter))]
		public int? BoilerType { get; set; }
	}
}
