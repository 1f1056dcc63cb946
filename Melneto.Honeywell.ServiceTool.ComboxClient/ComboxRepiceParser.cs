/*
 * Turns a recipe's raw hex reading into a real number and reports the recipe's unit. Both the type
 * lookup and the scaling are delegated to SniffitsValueConverter.
 */
using System;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.ComboxClient.Extensions;
using Melneto.Honeywell.ServiceTool.ComboxClient.Model.Responses;

namespace Melneto.Honeywell.ServiceTool.ComboxClient
{
    public class ComboxRepiceParser : IComboxRepiceParser
        {
            public ComboxValueTypeUnit GetUnit(ComboxRecipe comboxRecipe)
            {
                return SniffitsValueConverter.GetUnitForRecipe(comboxRecipe);
            }

            public double GetRealValue(ComboxRecipe comboxRecipe, string rawValue)
            {
                // Empty text or a missing recipe yields 0 rather than an exception.
                if (string.IsNullOrEmpty(rawValue) || comboxRecipe == null)
                {
                    return 0;
                }

                Type dataType = SniffitsValueConverter.GetDataType(comboxRecipe);
                // Signed types are parsed by the helper that is also given the data type. Unsigned
                // types use the plain hex parser.
                int? rawIntValue = dataType.IsSigned() ?
                    ResponseDataBase.ParseSignedHexValueFromString(rawValue, dataType) : ResponseDataBase.ParseHexValueFromString(rawValue);

                // When parsing yields no value, 0 is returned, the same as for empty input.
                return rawIntValue.HasValue ? SniffitsValueConverter.ConvertFromRawToRealValue(rawIntValue.Value, comboxRecipe) : 0;
            }
        }
}
