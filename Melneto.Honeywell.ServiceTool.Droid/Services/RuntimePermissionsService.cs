/*
 * Grants a runtime permission through the top activity. A permission that is already granted
 * answers true at once, and an activity without IPermissionsResultActivity answers false.
 * Otherwise the system request is made with code 40, and the task completes from the activity's
 * result event.
 */
using System.Threading.Tasks;
using Android;
using Android.Content.PM;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using MvvmCross;
using MvvmCross.Platforms.Android;

namespace Droid.Services
{
    /// <summary>
    /// Asks the user for a permission through the current activity, unless it is granted already
    /// </summary>
    public class RuntimePermissionsService : IRuntimePermissionsService
    {
        private const int PermissionRequestCode = 40;

        public Task<bool> GetWriteExternalStorage()
        {
            return GetPermission(Manifest.Permission.WriteExternalStorage);
        }

        public Task<bool> GetReadExternalStorage()
        {
            return GetPermission(Manifest.Permission.ReadExternalStorage);
        }

        public Task<bool> GetCamera()
        {
            return GetPermission(Manifest.Permission.Camera);
        }

        private Task<bool> GetPermission(string permission)
        {
            var activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            if (ContextCompat.CheckSelfPermission(activity, permission) == Permission.Granted)
            {
                return Task.FromResult(true);
            }

            if (activity is not IPermissionsResultActivity permissionsResultActivity)
            {
                return Task.FromResult(false);
            }

            var taskCompletionSource = new TaskCompletionSource<bool>();

            void OnResult(object sender, PermissionsResultEventArgs args)
            {
                // Results for other request codes are left to their own handlers. This handler
                // unsubscribes on its first match.
                if (args.RequestCode != PermissionRequestCode)
                {
                    return;
                }

                permissionsResultActivity.RequestPermissionsResultCompleted -= OnResult;
                // The permission counts as granted only when exactly one result came back and it
                // is Granted; an empty result array gives false.
                taskCompletionSource.TrySetResult(args.GrantResults.Length == 1 && args.GrantResults[0] == Permission.Granted);
            }

            // Subscribing before the request is made means a result that arrives quickly is not
            // missed.
            permissionsResultActivity.RequestPermissionsResultCompleted += OnResult;
            ActivityCompat.RequestPermissions(activity, new[] { permission }, PermissionRequestCode);

            return taskCompletionSource.Task;
        }
    }
}
