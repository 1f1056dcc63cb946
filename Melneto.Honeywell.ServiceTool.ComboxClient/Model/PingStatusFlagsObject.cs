using Melneto.Honeywell.ServiceTool.ComboxClient.Extensions;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model
{
	internal class PingStatusFlagsObject
	{
		public bool ValidLicenceFile { get; set; }

		/// <summary>
		/// Represents whether the Combox is communicating with an endpoint
		/// </summary>
		public bool ComboxConnectedToEndDevice { get; set; }

		/// <summary>
		/// Represents whether a configuration has been selected
		/// </summary>
		public bool ConfigurationSelected { get; set; }

		/// <summary>
		/// Represents Serviceman performing an OTA to Combox
		/// </summary>
		public bool IsPerformingSelfOta { get; set; }

		/// <summary>
		/// Represents Combox performing an OTA to an end device
		/// </summary>
		public bool IsPerformingEdOta { get; set; }

		public bool LoggingIsRunning { get; set; }

		/// <summary>
		/// Only the first decoded byte is read. Bit indexes 1 to 6 map to the six flags; the other
		/// bits of that byte and any further bytes are ignored.
		/// </summary>
		public static PingStatusFlagsObject CreateFromStatus(string status)
		{
			var statusFlags = new PingStatusFlagsObject();

			var bytes = status.GetByteArrayFromHexString(4);

			statusFlags.LoggingIsRunning = bytes[0].GetBitValue(1);
			statusFlags.IsPerformingEdOta = bytes[0].GetBitValue(2);
			statusFlags.IsPerformingSelfOta = bytes[0].GetBitValue(3);
			statusFlags.ComboxConnectedToEndDevice = bytes[0].GetBitValue(4);
			statusFlags.ConfigurationSelected = bytes[0].GetBitValue(5);
			statusFlags.ValidLicenceFile = bytes[0].GetBitValue(6);

			return statusFlags;
		}

		/// <summary>
		/// PingStatusData logs this text every time a status is received.
		/// </summary>
		public override string ToString()
		{
			return $"[PingStatusFlagsObject: ValidLicenceFile={ValidLicenceFile}, ComboxConnectedToEndDevice={ComboxConnectedToEndDevice}, ConfigurationSelected={ConfigurationSelected}, IsPerformingSelfOta={IsPerformingSelfOta}, IsPerformingEdOta={IsPerformingEdOta}, LoggingIsRunning={LoggingIsRunning}]";
		}
	}
}
