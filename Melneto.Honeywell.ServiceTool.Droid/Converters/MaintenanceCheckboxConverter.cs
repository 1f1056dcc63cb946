/*
 * Maps each CheckboxState to its maintenance checkbox drawable: Checked, Unchecked and Undefined
 * each have their own image.
 */
using System;
using System.Globalization;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using MvvmCross.Converters;

namespace Droid.Converters
{
    public class MaintenanceCheckboxConverter : MvxValueConverter<CheckboxState>
    {
        protected override object Convert(CheckboxState value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case CheckboxState.Checked:
                    return Resource.Drawable.maintenance_checkbox_checked;
                case CheckboxState.Unchecked:
                    return Resource.Drawable.maintenance_checkbox_unchecked;
                case CheckboxState.Undefined:
                    return Resource.Drawable.maintenance_checkbox_undefined;
                // A value outside these three, such as an integer cast to the enum, throws
                // ArgumentException instead of returning a drawable.
                default:
                    throw new ArgumentException();
            }
        }
    }
}
