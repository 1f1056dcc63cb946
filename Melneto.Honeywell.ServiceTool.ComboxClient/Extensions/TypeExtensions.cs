/*
 * True only for sbyte, short, int and long; every other type, floating types included, gives
 * false.
 */
using System;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Extensions
{
    internal static class TypeExtensions
    {
        public static bool IsSigned(this Type type)
        {
            return type == typeof(sbyte) || type == typeof(short) || type == typeof(int) || type == typeof(long);
        }
    }
}
