using System.Globalization;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Extensions
{
    /// <summary>
    /// Writes a version as "major.minor", whatever the culture, so that versions compare as text
    /// </summary>
    public static class VersionExtensions
    {
        /// <summary>
        /// Uses the invariant culture, so 1.5 is written as "1.5" and never as "1,5".
        /// </summary>
        public static string DotDecimal(this double version) => version.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Null stays null. Only commas are replaced by dots.
        /// </summary>
        public static string DotDecimal(this string version) => version?.Replace(',', '.');

        /// <summary>
        /// Only Major and Minor appear in the result.
        /// </summary>
        public static string DotDecimal(this FirmwareVersion version) => $"{version.Major}.{version.Minor}";
    }
}
