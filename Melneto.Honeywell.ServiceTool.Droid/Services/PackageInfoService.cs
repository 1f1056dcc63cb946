/*
 * Reports the installed app's version name, version code and an approximate build date. Each call
 * reads package data through the application context resolved from MvvmCross. The build date is
 * the timestamp stored for the classes.dex entry inside the installed APK at SourceDir, or null
 * when that entry is absent; the zip file is closed before the method returns.
 */
using Android.Content.PM;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using MvvmCross;
using MvvmCross.Platforms.Android;
using Java.Util.Zip;
using System;

namespace Droid.Services
{
    public class PackageInfoService : IPackageInfoService
    {
        public string GetVersion()
        {
            var context = Mvx.IoCProvider.Resolve<IMvxAndroidGlobals>().ApplicationContext;
            var packageInfo = context.PackageManager.GetPackageInfo(context.PackageName, PackageInfoFlags.MatchAll);
            return packageInfo.VersionName;
        }

        public int GetBuildNumber()
        {
            var context = Mvx.IoCProvider.Resolve<IMvxAndroidGlobals>().ApplicationContext;
            var packageInfo = context.PackageManager.GetPackageInfo(context.PackageName, PackageInfoFlags.MatchAll);
            return packageInfo.VersionCode;
        }

        public DateTime? GetBuildDate()
        {
            var context = Mvx.IoCProvider.Resolve<IMvxAndroidGlobals>().ApplicationContext;
            var applicationInfo = context.PackageManager.GetApplicationInfo(context.PackageName, PackageInfoFlags.MatchAll);
            using (var zf = new ZipFile(applicationInfo.SourceDir))
            {
                var ze = zf.GetEntry(@"classes.dex");
                if (ze != null)
                    return ze.Time.FromMillisecondsUnixTimeToUtc();
            }
            return null;
        }
    }
}
