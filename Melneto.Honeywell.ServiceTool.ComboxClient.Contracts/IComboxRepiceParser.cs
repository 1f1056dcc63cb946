/*
 * Maps a recipe to its unit and turns a raw string reading for that recipe into a double.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Contracts
{
    public interface IComboxRepiceParser
    {
        ComboxValueTypeUnit GetUnit(ComboxRecipe comboxRecipe);

        double GetRealValue(ComboxRecipe comboxRecipe, string rawValue);
    }
}
