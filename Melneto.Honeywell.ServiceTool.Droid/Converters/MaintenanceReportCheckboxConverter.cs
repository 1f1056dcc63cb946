/*
 * Maps CheckboxState to the report's multi-select checkbox drawables: Checked gives the selected
 * image and Undefined the unselected one.
 */
using System;
using System.Globalization;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using MvvmCross.Converters;

namespace Droid.Converters
{
    public class MaintenanceReportCheckboxConverter : MvxValueConverter<CheckboxState>
    {
        protected override object Convert(CheckboxState value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case CheckboxState.Checked:
                    return Resource.Drawable.checkbox_multi_selected;
                case CheckboxState.Undefined:
                    return Resource.Drawable.checkbox_multi_unselected;
                // Every other state, Unchecked included, returns null, so the binding receives no
                // drawable id for it.
                default:
                    return null;
            }
        }
    }
}
