// Stand-in for the Android host: Android.OS and Android.Runtime (plain classes, only the members the app (Melneto.Honeywell.ServiceTool.Droid) calls).
namespace Android.OS
{
    /// <summary>A bundle of named values.</summary>
    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> _values = new();

        public object Get(string key) => _values.TryGetValue(key, out var value) ? value : null;

        public string GetString(string key) => Get(key) as string;

        internal void Put(string key, object value) => _values[key] = value;
    }

    public enum BuildVersionCodes
    {
        Q = 29,
        Tiramisu = 33
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>This host acts as Android 13.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }

    public static class Environment
    {
        /// <summary>
        /// Returns a fixed path taken from AndroidHost, unlike Android, which reports the device's
        /// primary shared storage directory.
        /// </summary>
        public static Java.IO.File ExternalStorageDirectory => new(Android.App.AndroidHost.ExternalStoragePath);
    }

    public sealed class CancellationSignal : Java.Lang.Object
    {
    }

    public interface IParcelable
    {
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    /// <summary>This host has no Java side, so nothing raises UnhandledExceptionRaiser.</summary>
    public static class AndroidEnvironment
    {
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;
    }
}
