/*
 * Builds the payload of a logging-control request: the action, the current UTC time, and the
 * database, application and boiler identifiers copied from DataLoggingParameters. Each field is
 * written through its attached converter rather than by the default serializer.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.ComboxClient.Converters;
using Newtonsoft.Json;
using System;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model.Requests
{
	internal class ControlLoggingRequestData
	{
		[JsonProperty("action")]
		[JsonConverter(typeof(EnumToNumericStringConverter))]
		public ControlLoggingAction Action { get; set; }

		[JsonProperty("tstp")]
		[JsonConverter(typeof(UnixTimeStampDateTimeConverter))]
		public DateTime Timestamp { get; set; }

		[JsonProperty("dbver")]
		[JsonConverter(typeof(IntToHexStringConverter))]
		public int DatabaseVersion { get; set; }

		[JsonProperty("dbcfg")]
		[JsonConverter(typeof(IntToHexStringConverter))]
		public int DatabaseConfiguration { get; set; }

		[JsonProperty("appver")]
		[JsonConverter(typeof(IntToHexStringConverter))]
		public int ApplicationVersion { get; set; }

		[JsonProperty("brand")]
		[JsonConverter(typeof(IntToHexStringConverter))]
		public int BoilerBrand { get; set; }

		[JsonProperty("type")]
		[JsonConverter(typeof(IntToHexStringConverter))]
		public int BoilerType { get; set; }

		/// <summary>
		/// Names differ between source and payload: BoilerBrandId goes to the "brand" key and
		/// BoilerTypeId to the "type" key, while the version and configuration fields keep their
		/// names.
		/// </summary>
		public static ControlLoggingRequestData CreateFromDataLoggingParameters(DataLoggingParameters dataLoggingParameters, ControlLoggingAction loggingAction)
		{
			// The timestamp is taken when this object is built, not when the message is sent, so a
			// request that is held back carries the earlier time.
			return new ControlLoggingRequestData
			{
				Action = loggingAction,
				Timestamp = DateTime.UtcNow,
				ApplicationVersion = dataLoggingParameters.ApplicationVersion,
				DatabaseVersion = dataLoggingParameters.DatabaseVersion,
				DatabaseConfiguration = dataLoggingParameters.DatabaseConfiguration,
				BoilerBrand = dataLoggingParameters.BoilerBrandId,
				BoilerType = dataLoggingParameters.BoilerTypeId
			};
		}
	}
}
