/*
 * Extends the reset-parameter cell so that, for the Saved section type, the compared value comes
 * from the latest parameter snapshot instead of the base lookup. The constructor resolves the
 * snapshot service from the MvvmCross container first and only then calls Initialize, because the
 * Saved branch of the value lookup reads that service.
 */
using System.Linq;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Extensions;
using Melneto.Honeywell.ServiceTool.ViewModels.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance;
using MvvmCross;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells
{
    public class ActionCompareParameterCellModel : ActionResetParameterCellModel
    {
        private IParametersSnapshotService _parametersSnapshotService;

        public ActionCompareParameterCellModel(ActionParameterCellInitializer initializer) : base(initializer)
        {
            _parametersSnapshotService = Mvx.IoCProvider.Resolve<IParametersSnapshotService>();
            ShowImage = false;
            Initialize(initializer);
        }

        /// <summary>
        /// Hides the base Initialize rather than overriding it, so only calls made through this
        /// type reach it; it sets ComparingValue, the parser and the localization key of the
        /// selected type, and then refreshes the value description.
        /// </summary>
        public new void Initialize(ActionParameterCellInitializer initializer)
        {
            ComparingValue = GetValueBasedOnCellType(initializer.SelectedType);

            _comboxRepiceParser = initializer.ComboxRepiceParser;
            _currentTypeLocalizationKey = initializer.SelectedType.GetAttrValue<Logic.Contracts.Attributes.Description>().AttrDescription;
            SetValueDescription();
        }

        /// <summary>
        /// Also a hiding method, so base code that calls GetValueBasedOnCellType does not reach it.
        /// For Saved, SingleOrDefault yields null when no snapshot entry matches Parameter.Id and
        /// throws if several match. Every other type defers to the base method.
        /// </summary>
        private new double? GetValueBasedOnCellType(ParameterSectionType selectedType)
        {
            return
                selectedType switch
                {
                    ParameterSectionType.Saved => _parametersSnapshotService.LastSnapshot.SingleOrDefault(x => x.ParameterId.Equals(Parameter.Id))?.Value,
                    _ => base.GetValueBasedOnCellType(selectedType),
                };
        }
    }
}
