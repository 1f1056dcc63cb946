/*
 * Helpers for reading bits, 16-bit values and hex strings from raw bytes.
 */
using System;
using System.Linq;
using System.Text;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Extensions
{
    internal static class ByteExtensions
    {
        public static bool GetBitValue(this byte value, int bitIndex)
        {
            if (bitIndex < 0 || bitIndex > 7)
            {
                throw new ArgumentOutOfRangeException(nameof(bitIndex), "Bit index must be between 0 to 7.");
            }

            // Bit 0 is the least significant, so 0x05 has bits 0 and 2 set.
            return ((value >> bitIndex) & 1) == 1;
        }

        public static int Get16BitValue(this byte[] data, int index)
        {
            if (index + 1 >= data.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(index), "Index with adequate type length is out of array bounds.");
            }

            // The order is big-endian: the byte at index is the high byte, so {0x12, 0x34} at
            // index 0 gives 0x1234 (4660).
            return (data[index + 1] + (data[index] << 8));
        }

        public static string GetHashString(this byte[] hash)
        {
            StringBuilder sb = new StringBuilder();
            // Lowercase hex with two digits per byte: {0xAB, 0x01} gives "ab01".
            foreach (byte b in hash) { sb.Append(b.ToString("x2")); }

            return sb.ToString();
        }
    }
}
