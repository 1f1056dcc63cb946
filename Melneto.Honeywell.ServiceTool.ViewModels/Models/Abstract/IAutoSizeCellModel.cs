namespace Melneto.Honeywell.ServiceTool.ViewModels.Models.Abstract
{
    /// <summary>
    /// A cell whose height follows its content
    /// </summary>
    public interface IAutoSizeCellModel
    {
    }
}
