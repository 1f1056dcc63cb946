using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using System;
using System.Collections.Generic;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Contracts
{
    /// <summary>
    /// A LoggedComboxValue holds only an int RcpPid and a raw int Value, while ComboxRecipe
    /// identifies itself by a string RcpId. The recipes passed to ToComboxValues supply what a
    /// logged entry lacks.
    /// </summary>
    public interface IComboxValueConverter
    {
        /// <summary>
        /// Generates id avalible recipes list
        /// </summary>
        /// <param name="loggedComboxValues">Logged values list</param>
        /// <returns>a list of recipe ids</returns>
        IList<int> GetAllRecipeIds(IEnumerable<LoggedComboxValue> loggedComboxValues);

        /// <summary>
        /// Convert logged values to combox values
        /// </summary>
        /// <param name="loggedComboxValues">Logged values list</param>
        /// <param name="recipes">recipes list</param>
        /// <returns>A list of converted values</returns>
        IList<ComboxTimestampValue> ToComboxValues(
            IEnumerable<LoggedComboxValue> loggedComboxValues,
            IEnumerable<ComboxRecipe> recipes);
    }
}
