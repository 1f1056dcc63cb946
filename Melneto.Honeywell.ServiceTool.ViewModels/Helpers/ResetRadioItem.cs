using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Helpers
{
    /// <summary>
    /// A choice of the values the parameters are reset to
    /// </summary>
    public class ResetRadioItem : RadioItem
    {
        /// <summary>
        /// Which parameter values this choice stands for.
        /// </summary>
        public ParameterSectionType SectionType { get; set; }
    }
}
