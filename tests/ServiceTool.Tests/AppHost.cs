using Android.App;
using Droid;
using Newtonsoft.Json.Linq;

namespace ServiceTool.Tests;

/// <summary>
/// Test helper: the program started as the host example (stubs/AndroidHost) starts it, in a new temporary app
/// folder: 001's MainApplication (Setup, App.Initialize), then the launcher. When a Combox is given, the app's
/// settings file (in its home, folder/files on the Android stand-in) points the app at it.
/// </summary>
public static class AppHost
{
    public static Activity Start(string comboxHostUrl = null)
    {
        var folder = Directory.CreateTempSubdirectory("servicetool-app").FullName;
        if (comboxHostUrl != null)
        {
            var settings = Directory.CreateDirectory(Path.Combine(folder, "files")).FullName;
            File.WriteAllText(Path.Combine(settings, "settings.json"), new JObject { ["ComboxHostUrl"] = comboxHostUrl }.ToString());
        }

        AndroidHost.StartApplication<MainApplication>(folder);
        return AndroidHost.StartLauncher();
    }
}
