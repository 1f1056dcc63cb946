using Android.App;

namespace Droid;

/// <summary>
/// The app's icon: shows the first screen of the App
/// </summary>
[Activity(MainLauncher = true, NoHistory = true)]
public class SplashScreen : MvxSplashScreenActivity
{
}
