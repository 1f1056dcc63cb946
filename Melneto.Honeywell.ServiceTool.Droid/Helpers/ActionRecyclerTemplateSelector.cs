/*
 * Extends the general template selector with layouts for action, maintenance, chart and navigation
 * cells, falling back to the base selector for anything not matched here. Type tests run in order
 * and the first match wins, so nested tests give a more specific layout inside a branch.
 */
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.DataLoggingCells;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.RuntimeErrorCells;

namespace Droid.Helpers
{
    public class ActionRecyclerTemplateSelector : GeneralRecyclerTemplateSelector
    {
        public override int GetTemplateIdBySource(object source)
        {
            // Within this branch an ActionCheckboxReportCellModel gets the report checkbox layout;
            // any other text cell gets the maintenance text layout.
            if (source is ActionTextCellModel)
            {
                if (source is ActionCheckboxReportCellModel)
                    return Resource.Layout.MaintenanceReportCheckboxTemplate;

                return Resource.Layout.MaintenanceTextTemplate;
            }

            // Input-parameter cells are split further in order: reset parameter, then error
            // history with BoilerHistoryCellModel checked first, then data-logging selected
            // parameter, otherwise the plain parameter layout.
            if (source is ActionInputParameterCellModel)
            {
                if (source is ActionResetParameterCellModel)
                    return Resource.Layout.MaintenanceResetParameterTemplate;

                // Both error history model types share the error layout unless the source is also
                // a BoilerHistoryCellModel.
                if (source is ErrorHistoryCellModel || source is ErrorHistoryEnumCellModel)
                {
                    if (source is BoilerHistoryCellModel)
                        return Resource.Layout.BoilerHistoryTemplate;
                    return Resource.Layout.MaintenanceParameterErrorTemplate;
                }

                if (source is DataLoggingSelectedParamCellModel)
                    return Resource.Layout.MaintenanceReportTemplate;

                return Resource.Layout.MaintenanceParameterTemplate;
            }

            if (source is ActionHeaderCellModel)
                return Resource.Layout.MaintenanceTemplate;

            if (source is ActionExpandableCellModel)
                return Resource.Layout.ActionTreeTemplate;

            if (source is ActionDialogDropDownCellModel)
                return Resource.Layout.MaintenanceDisplayDropDownCellTemplate;

            if (source is ChartCellModel)
                return Resource.Layout.ChartTemplate;

            if (source is WebViewChartCellModel)
                return Resource.Layout.HistoryTemplate;

            if (source is ActionNavigationModel)
                return Resource.Layout.MaintenanceNavigationTemplate;

            // Everything else, including null and strings, is resolved by the general selector's
            // mappings.
            return base.GetTemplateIdBySource(source);
        }
    }
}
