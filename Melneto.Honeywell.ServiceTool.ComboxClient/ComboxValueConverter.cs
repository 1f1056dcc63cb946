/*
 * Maps logged raw readings to timestamped values. Each reading's recipe is looked up by its
 * numeric id, and the reading is converted with that recipe.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Newtonsoft.Json.Linq;

namespace Melneto.Honeywell.ServiceTool.ComboxClient
{
    public class ComboxValueConverter : IComboxValueConverter
    {
        public IList<int> GetAllRecipeIds(IEnumerable<LoggedComboxValue> loggedComboxValues)
        {
            // Returns each recipe id once, however many readings carry it.
            return loggedComboxValues.Select(x => x.RcpPid).Distinct().ToList();
        }

        public IList<ComboxTimestampValue> ToComboxValues(IEnumerable<LoggedComboxValue> loggedComboxValues, IEnumerable<ComboxRecipe> recipes)
        {
            // Recipe ids are hex text, so "1A" becomes key 26. Two recipes with the same id make
            // ToDictionary throw ArgumentException, and non-hex text throws FormatException.
            var recipeDictionary = recipes.ToDictionary(x => int.Parse(x.RcpId, NumberStyles.HexNumber), x => x);
            var result = new List<ComboxTimestampValue>();

            foreach (var loggedComboxValue in loggedComboxValues)
            {
                if (!recipeDictionary.ContainsKey(loggedComboxValue.RcpPid))
                {
                    // The id is printed in uppercase hex, so 26 appears as 1A and matches the
                    // recipe text.
                    throw new System.ArgumentException($"Missing recipe with RcpId: {loggedComboxValue.RcpPid:X}");
                }

                // Limits start as NaN, resolution as 1 and unit as None, and the raw value is
                // copied in before conversion.
                var comboxValue = new ComboxTimestampValue
                {
                    Timestamp = loggedComboxValue.Timestamp,
                    Value = loggedComboxValue.Value,
                    Minimum = double.NaN,
                    Maximum = double.NaN,
                    Resolution = 1,
                    Unit = ComboxValueTypeUnit.None
                };
                
                // The object passed here is the one added to the result; any return value of the
                // call is not used.
                SniffitsValueConverter.ConvertFromRawToRealValue(comboxValue, recipeDictionary[loggedComboxValue.RcpPid]);

                result.Add(comboxValue);
            }

            return result;
        }
    }
}
