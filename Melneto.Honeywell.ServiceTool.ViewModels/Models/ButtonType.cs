/*
 * Only two distinct values: Secondary aliases Blue and Special aliases Red.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public enum ButtonType
    {
        Blue,
        Red,
        Secondary = Blue,
        Special = Red
    }
}
