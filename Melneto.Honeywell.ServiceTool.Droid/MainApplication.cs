/*
 * Android application entry point. It hands startup to MvvmCross with Setup and App as the type
 * arguments, and the framework then calls App.Initialize.
 */
using Android.App;
using Android.Hardware.Lights;
using Android.Runtime;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Plugin.Json;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Plugin.Visibility.Platforms.Android;
using System;

namespace Droid
{
    [Application]
    public class MainApplication : MvxAndroidApplication<Setup, App>
    {
        public MainApplication()
        {
        }

        /// <summary>
        /// Used when the Android runtime creates the managed wrapper for an existing Java object.
        /// </summary>
        public MainApplication(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            AndroidEnvironment.UnhandledExceptionRaiser += (s, e) =>
            {
            };

            AppDomain.CurrentDomain.UnhandledException += (s, e) =>
            {
            };

        }
    }
}
