/*
 * Chooses the memory progress-bar drawable from the data logging service's UsedMemory: below 100
 * gives the green drawable, and 100 or more gives the red one. The drawable is loaded through the
 * application context resolved from the MvvmCross IoC container, so the Android globals must be
 * registered before this binding runs.
 */
using System;
using System.Globalization;
using Android.Views;
using AndroidX.AppCompat.Widget;
using Melneto.Honeywell.ServiceTool.ViewModels.Services;
using MvvmCross;
using MvvmCross.Converters;
using MvvmCross.Platforms.Android;

namespace Droid.Converters
{
    public class DataLoggingMemoryProgressBarDrawableConverter : MvxValueConverter<IDataLoggingService>
    {
        protected override object Convert(IDataLoggingService dataLoggingService, Type targetType, object parameter, CultureInfo culture)
        {
            return Mvx.IoCProvider.Resolve<IMvxAndroidGlobals>().ApplicationContext.GetDrawable(dataLoggingService.UsedMemory < 100 ? Resource.Drawable.progress_memory_green : Resource.Drawable.progress_memory_red);
        }
    }
}
