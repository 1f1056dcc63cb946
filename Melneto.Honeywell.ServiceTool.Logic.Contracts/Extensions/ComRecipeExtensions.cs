/*
 * Maps a stored ComRecipe onto the client-side ComboxRecipe by copying the JSON data, recipe id,
 * Snifit and value offset; a null source throws.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Extensions
{
    public static class ComRecipeExtensions
    {
        public static ComboxRecipe ToComboxRecipe(this ComRecipe comRecipe)
        {
            return new ComboxRecipe
            {
                JsonData = comRecipe.JsonData,
                RcpId = comRecipe.RcpId,
                Snifit = comRecipe.Snifit,
                ValueOffset = comRecipe.ValueOffset
            };
        }
    }
}
