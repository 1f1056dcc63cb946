// The host example: does Android's part for the app (001_Droid) with the Android stand-in (stubs/Android). It installs
// the app with its data in the folder given, creates the application (MainApplication.OnCreate: Setup, then
// App.Initialize), starts the launcher activity as a tap on the app's icon does and prints the screen shown:
//   dotnet run --project stubs/AndroidHost -- <app folder> [<initial_setup.json> <database password>]
// Given initial data, it first writes what the licence archive's extraction would have written (InitialDataArchive.cs).
// Then it acts for the user, a line at a time: the name of a command of the screen runs it, Name=value sets a field
// of the screen (Password=secret), the text of a dialog's button presses it; the end of the input ends it.
using Android.App;
using Android.Content;
using AndroidX.Fragment.App;
using Droid;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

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
var running = Task.CompletedTask;
while (true)
{
    // the app works (the command given, the screen's Initialize) until it is done or a dialog asks the user
    while (Dialog() == null && !(running.IsCompleted && ViewModels().All(v => (v as MvxViewModel)?.InitializeTask?.IsCompleted != false)))
    {
        await Task.Delay(100);
    }

    var viewModels = ViewModels().ToList();
    Console.WriteLine(string.Join(", ", Views().Select(v => $"{v.GetType().Name} shows {((IMvxView)v).ViewModel.GetType().Name}")));
    foreach (var failure in viewModels.Select(v => (v as MvxViewModel)?.InitializeTask?.Exception).Append(running.Exception).Where(e => e != null))
    {
        Console.WriteLine($"failed: {failure.InnerException?.Message}");
    }

    running = Task.CompletedTask;
    var dialog = Dialog();
    var buttons = new[] { DialogButtonType.Positive, DialogButtonType.Negative, DialogButtonType.Neutral }
        .Select(b => dialog?.GetButton((int)b)).Where(b => b != null).ToList();
    // the commands a tap runs (those of a list's rows take the row)
    var commands = viewModels.SelectMany(v => v.GetType().GetProperties(), (v, p) => (Name: p.Name, Command: p.GetValue(v) as IMvxCommand))
        .Where(c => c.Command != null).ToList();
    Console.WriteLine(dialog != null
        ? $"dialog: {dialog.Message} [{string.Join("] [", buttons.Select(b => b.Text))}]"
        : $"commands: {string.Join(", ", commands.Select(c => c.Name))}");
    var line = Console.ReadLine();
    if (line == null)
    {
        return 0;
    }

    try
    {
        if (dialog != null)
        {
            buttons.First(b => b.Text == line).PerformClick();
        }
        else if (line.Split('=', 2) is [var name, var value])
        {
            var field = viewModels.Select(v => (ViewModel: v, Property: v.GetType().GetProperty(name))).First(f => f.Property?.CanWrite == true);
            field.Property.SetValue(field.ViewModel, value);
        }
        else
        {
            var command = commands.First(c => c.Name == line).Command;
            running = command is IMvxAsyncCommand asyncCommand ? asyncCommand.ExecuteAsync() : Task.Run(command.Execute);
        }
    }
    catch (Exception e)
    {
        Console.WriteLine($"failed: {e.Message}");
    }
}

// the screen shown: the top activity and its fragments
static IEnumerable<Java.Lang.Object> Views()
    => new Java.Lang.Object[] { AndroidHost.TopActivity }.Concat((AndroidHost.TopActivity as FragmentActivity)?.SupportFragmentManager.Fragments ?? new());

static IEnumerable<IMvxViewModel> ViewModels() => Views().Select(v => ((IMvxView)v).ViewModel);

static AlertDialog Dialog() => AndroidHost.Windows.OfType<AlertDialog>().LastOrDefault();
