/*
 * Lets an activity publish permission request results to subscribers through a single event.
 */
using System;
using Android.App;
using Android.Content.PM;

namespace Droid.Views.Base
{
    public interface IPermissionsResultActivity
    {
        event EventHandler<PermissionsResultEventArgs> RequestPermissionsResultCompleted;
    }
}
