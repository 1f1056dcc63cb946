// The host example: does Android's part for the app (001_Droid) with the Android stand-in (stubs/Android). It installs
// the app with its data in the folder given, creates the application (MainApplication.OnCreate: Setup, then
// App.Initialize), starts the launcher activity as a tap on the app's icon does and prints the screen shown:
//   dotnet run --project stubs/AndroidHost -- <app folder>
using Android.App;
using Droid;
using MvvmCross.Views;

if (args.Length != 1)
{
    Console.Error.WriteLine("usage: AndroidHost <app folder>");
    return 1;
}

AndroidHost.StartApplication<MainApplication>(args[0]);
var activity = AndroidHost.StartLauncher();
Console.WriteLine($"{activity.GetType().Name} shows {((IMvxView)activity).ViewModel.GetType().Name}");
return 0;
