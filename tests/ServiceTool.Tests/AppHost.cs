using Android.App;
using Droid;
using MvvmCross.Views;
using Newtonsoft.Json.Linq;
using Xunit;

// Mvx.IoCProvider is one for the whole process: tests that start the app run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ServiceTool.Tests;

/// <summary>
/// Test helper: the program started as the host example (stubs/AndroidHost) starts it, in a new temporary app
/// folder: 001's MainApplication (Setup, App.Initialize), then the launcher. When a Combox is given, the app's
/// settings file (in its home, folder/files on the Android stand-in) points the app at it.
/// </summary>
public static class AppHost
{
    private static string _folder;

    public static Activity Start(string comboxHostUrl = null)
    {
        _folder = Directory.CreateTempSubdirectory("servicetool-app").FullName;
        if (comboxHostUrl != null)
        {
            var settings = Directory.CreateDirectory(Path.Combine(_folder, "files")).FullName;
            File.WriteAllText(Path.Combine(settings, "settings.json"), new JObject { ["ComboxHostUrl"] = comboxHostUrl }.ToString());
        }

        return Restart();
    }

    /// <summary>Starts the program again in the same folder, as the user does who opens the app again.</summary>
    public static Activity Restart()
    {
        AndroidHost.StartApplication<MainApplication>(_folder);
        return AndroidHost.StartLauncher();
    }

    /// <summary>The view model of the screen shown (the top activity's), once it is one of this type (10 s at most).</summary>
    public static async Task<TViewModel> WaitForScreen<TViewModel>()
    {
        for (var waited = 0; waited < 100; waited++)
        {
            if ((AndroidHost.TopActivity as IMvxView)?.ViewModel is TViewModel viewModel)
            {
                return viewModel;
            }

            await Task.Delay(100);
        }

        throw new TimeoutException($"{typeof(TViewModel).Name} was not shown");
    }
}
