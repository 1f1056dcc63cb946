// The host example: does Android's part for the app (Melneto.Honeywell.ServiceTool.Droid) with the Android stand-in (stubs/Android). It installs
// the app with its data in the folder given, creates the application (MainApplication.OnCreate: Setup, then
// App.Initialize), starts the launcher activity as a tap on the app's icon does and prints the screen shown:
//   dotnet run --project stubs/AndroidHost -- <app folder> [<initial_setup.json> <database password>]
// Given initial data, it first writes what the licence archive's extraction would have written (InitialDataArchive.cs).
// Then it acts for the user, a line at a time (README "Start the app"; Screen.cs reads the screen and taps it):
//   Command | Command n | list[n].Command | list[n].Field=value | Field=value | the text of a dialog's button, a radio
//   choice or a popup item | back | menu <id>|home | tap <view id> | result <file: URI>|cancel | wait <seconds>
// The end of the input ends it.
using System.Text.RegularExpressions;
using Android.App;
using Android.Widget;
using Droid;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using MvvmCross;
using MvvmCross.ViewModels;

if (args.Length is not (1 or 3))
{
    Console.Error.WriteLine("usage: AndroidHost <app folder> [<initial_setup.json> <database password>]");
    return 1;
}

AndroidHost.StartApplication<MainApplication>(args[0]);
if (args.Length == 3)
{
    await InitialDataArchive.Write(Mvx.IoCProvider.Resolve<IFileSystemService>(), args[2], args[1]);
}

AndroidHost.StartLauncher();
var started = Task.CompletedTask; // the work of the last line
var running = new List<Task>(); // the commands started that have not ended
var left = new List<Java.Lang.Object>(); // the dialogs and popups shown before the last line's command (left open while it works)
var intents = 0; // the intents to other apps printed
bool Works(HashSet<IMvxViewModel> shown)
{
    shown.UnionWith(Screen.ViewModels());
    return !started.IsCompleted || shown.Any(v => (v as MvxViewModel)?.InitializeTask?.IsCompleted == false);
}

while (true)
{
    // the app works (the line's command, the Initialize of the screens shown since the line began) until it is done, asks
    // the user (a dialog, a popup), hands an intent to another app or 10 seconds have passed
    var shown = new HashSet<IMvxViewModel>();
    var waited = 0;
    while (waited++ < 100 && !Screen.Asks(left) && AndroidHost.OtherAppIntents.Count == intents && Works(shown))
    {
        await Task.Delay(100);
    }

    Screen.Print();
    if (waited > 100)
    {
        Console.WriteLine("(still working: wait <seconds>)");
    }

    foreach (var intent in AndroidHost.OtherAppIntents.Skip(intents))
    {
        Console.WriteLine($"other app: {Screen.Describe(intent)}");
    }

    intents = AndroidHost.OtherAppIntents.Count;
    foreach (var failure in Screen.ViewModels().Select(v => (v as MvxViewModel)?.InitializeTask).Concat(running).Where(t => t?.IsFaulted == true))
    {
        Console.WriteLine($"failed: {failure.Exception.InnerException?.Message}");
    }

    running.RemoveAll(t => t.IsCompleted);
    var line = Console.ReadLine();
    if (line == null)
    {
        return 0;
    }

    started = Task.CompletedTask;
    left = [];
    try
    {
        var row = Regex.Match(line, @"^(\w+)\[(\d+)\]\.(\w+)(=(.*))?$");
        var choice = AndroidHost.Windows.Reverse().SelectMany(Screen.Choices).FirstOrDefault(c => c.Text == line);
        switch (line.Split(' ', 2))
        {
            case var _ when choice.Tap != null:
                choice.Tap();
                started = Task.WhenAll(running.ToList()); // the commands that waited for the answer go on
                break;
            case ["back"]:
                AndroidHost.PressBack();
                break;
            case ["menu", var id]:
                AndroidHost.SelectOptionsItem(id == "home" ? Android.Resource.Id.Home : int.Parse(id));
                break;
            case ["tap", var id]:
                (Screen.Find(id) ?? throw new ArgumentException($"No view {id}")).PerformClick();
                break;
            case ["result", var uri]:
                Screen.Answer(uri);
                started = Task.WhenAll(running.ToList());
                break;
            case ["wait", var seconds]:
                await Task.Delay(TimeSpan.FromSeconds(double.Parse(seconds)));
                break;
            case var _ when row.Success:
                var rows = Screen.Lists().LastOrDefault(l => l.Name == row.Groups[1].Value).Rows ?? throw new ArgumentException($"No list {row.Groups[1].Value}");
                var item = rows[int.Parse(row.Groups[2].Value)];
                if (row.Groups[4].Success)
                {
                    Screen.Set(item, row.Groups[3].Value, row.Groups[5].Value);
                }
                else
                {
                    left = AndroidHost.Windows.ToList();
                    running.Add(started = Screen.RunOnRow(item, row.Groups[3].Value));
                }

                break;
            case var _ when line.Split('=', 2) is [var name, var value]:
                // an edit box of the dialog shown, else a field of the screen
                if (Screen.Find(name, true) is TextView text)
                {
                    text.Text = value;
                }
                else
                {
                    Screen.Set(Screen.ViewModels().LastOrDefault(v => v.GetType().GetProperty(name)?.SetMethod?.IsPublic == true) ?? throw new ArgumentException($"No field {name}"), name, value);
                }

                break;
            case [var name, .. var number]:
                var command = Screen.Commands().LastOrDefault(c => c.Name == name).Command ?? throw new ArgumentException($"No command {name}");
                var type = Screen.ParameterType(command);
                var parameter = number.Length == 1
                    ? (Screen.Lists().LastOrDefault(l => type != null && l.Rows.Any(type.IsInstanceOfType)).Rows ?? throw new ArgumentException($"No list of {type?.Name} rows"))[int.Parse(number[0])]
                    : null;
                left = AndroidHost.Windows.ToList();
                running.Add(started = Screen.Run(command, parameter));
                break;
        }
    }
    catch (Exception e)
    {
        Console.WriteLine($"failed: {e.Message}");
    }
}
