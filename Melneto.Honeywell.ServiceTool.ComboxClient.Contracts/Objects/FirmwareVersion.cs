/*
 * A two-part version value that compares the major part first, then the minor part. It has parsers
 * for a packed integer, a decimal-looking double, a combox reading and a "major.minor" string.
 * Equality, hashing and all six operators use only these two fields.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects
{
    public struct FirmwareVersion : IComparable<FirmwareVersion>, IEquatable<FirmwareVersion>
    {
        public int Major { get; set; }
        public int Minor { get; set; }

        /// <summary>
        /// The comparison is numeric, not textual: 2.10 against 2.9 has equal majors, then minor 10
        /// &gt; 9, so 2.10 is the newer version.
        /// </summary>
        public int CompareTo(FirmwareVersion other)
        {
            var majorResult = Major.CompareTo(other.Major);
            if (majorResult == 0)
            {
                return Minor.CompareTo(other.Minor);
            }
            return majorResult;
        }

        public bool Equals(FirmwareVersion other)
        {
            return Major == other.Major && Minor == other.Minor;
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            return obj is FirmwareVersion && Equals((FirmwareVersion)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Multiplying the major part by 397 spreads it away from the minor part, so 1.0
                // and 0.1 hash differently.
                return (Major * 397) ^ Minor;
            }
        }

        public static FirmwareVersion Parse(int value)
        {
            if (value < 0)
            {
                throw new ArgumentException("Value must be positive");
            }
            // The major part is taken from bits 16 to 23 and the minor part from bits 0 to 7, and
            // the other bits are ignored. Example: 131075 (0x00020003) gives 2.3.
            return new FirmwareVersion() { Major = (value >> 16) & 0xFF, Minor = value & 0xFF };
        }

        public static FirmwareVersion Parse(double value)
        {
            // The value goes through decimal so that ToString prints the short form, for example
            // 1.5 as "1.5" instead of a long binary expansion.
            var decimalValue = (decimal)value;

            var parts = decimalValue.ToString(CultureInfo.InvariantCulture).Split('.');

            var major = int.Parse(parts[0]);
            var minor = 0;

            if (parts.Length > 1)
            {
                // The minor part is the digits after the point read as an integer, so 1.05 gives
                // minor 5, the same as 1.5, and 2.0 has no fraction and gives 2.0.
                minor = int.Parse(parts[1]);
            }

            return new FirmwareVersion() { Major = major, Minor = minor };
        }

        public static FirmwareVersion Parse(ComboxValue comboxValue)
        {
            return Parse(comboxValue.Value);
        }

        public static FirmwareVersion Parse(string version)
        {
            // Exactly digits, a dot and digits are accepted. "1.2.3", "1" or " 1.2" throw
            // FormatException, and a very long digit run makes int.Parse throw OverflowException.
            var match = Regex.Match(version, @"^(?<Major>\d+)[.](?<Minor>\d+)$");
            if (!match.Success)
            {
                throw new FormatException();
            }

            return new FirmwareVersion()
            {
                Major = int.Parse(match.Groups["Major"].Value),
                Minor = int.Parse(match.Groups["Minor"].Value)
            };
        }

        public static bool operator >(FirmwareVersion x, FirmwareVersion y) => x.CompareTo(y) > 0;

        public static bool operator <(FirmwareVersion x, FirmwareVersion y) => x.CompareTo(y) < 0;

        public static bool operator >=(FirmwareVersion x, FirmwareVersion y) => x.CompareTo(y) >= 0;

        public static bool operator <=(FirmwareVersion x, FirmwareVersion y) => x.CompareTo(y) <= 0;

        /// <summary>
        /// Equality goes through CompareTo and so matches Equals, which compares the same two
        /// fields.
        /// </summary>
        public static bool operator ==(FirmwareVersion x, FirmwareVersion y) => x.CompareTo(y) == 0;

        public static bool operator !=(FirmwareVersion x, FirmwareVersion y) => x.CompareTo(y) != 0;

        public override string ToString()
        {
            // The output, such as "2.3", is the form that Parse(string) reads back.
            return $"{Major}.{Minor}";
        }
    }
}
