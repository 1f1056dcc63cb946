/*
 * Fetches a TAttr attribute from an enum member by finding the field whose name equals the value's
 * ToString. It returns null when no field matches, such as for combined flags, or when the field
 * lacks the attribute.
 */
using System;
using System.Reflection;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Extensions
{
    public static class EnumerationExtensions
    {
        public static TAttr GetAttrValue<TAttr>(this object enumValue)
            where TAttr : Attribute
        {
            var attribute = default(TAttr);
            var memInfo = enumValue.GetType().GetRuntimeField(enumValue.ToString());
            if (memInfo != null)
            {
                attribute = memInfo.GetCustomAttribute<TAttr>(false);
            }

            return attribute;
        }
    }
}
