using System;
using System.Collections.Generic;
using System.Linq;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Extensions
{
    internal static class StringExtensions
    {
        /// <summary>
        /// Converts hexadecimal string into byte array
        /// </summary>
        /// <param name="hexString">String that contains a hexadecimal number.</param>
        /// <returns>Byte array from string.</returns>
        public static byte[] GetByteArrayFromHexString(this string hexString, int minimalNumberOfBytes = 0)
        {
            var bytes = new List<byte>();
            // Reads pairs from the right, so with an odd length the first digit becomes a byte of
            // its own: "ABC" gives 0x0A, 0xBC. Non-hex digits throw FormatException.
            for (int i = hexString.Length - 1; i >= 0; i -= 2)
            {
                bytes.Add((i - 1) >= 0 ? Convert.ToByte(hexString.Substring(i - 1, 2), 16) : Convert.ToByte(hexString.Substring(i, 1), 16));
            }
            bytes.Reverse();
            // Pads at the front, which keeps the value big-endian: "1F" with 3 gives 00 00 1F.
            // Longer input is never truncated.
            while (bytes.Count < minimalNumberOfBytes)
            {
                bytes.Insert(0, 0);
            }

            return bytes.ToArray();
        }
    }
}
