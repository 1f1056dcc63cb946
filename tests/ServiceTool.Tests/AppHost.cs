using Android.App;
using Android.Content;
using AndroidX.Fragment.App;
using Droid;
using Droid.Views;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.Types;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance;
using MvvmCross;
using MvvmCross.Commands;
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
    /// <summary>
    /// The password FirstStartFromEula sets; tests that unlock the database themselves use this
    /// same text.
    /// </summary>
    public const string AppPassword = "app password";

    private static string _folder;

    public static Activity Start(string comboxHostUrl = null)
    {
        // A new folder for each start, so no app data from an earlier test is seen.
        _folder = Directory.CreateTempSubdirectory("servicetool-app").FullName;
        if (comboxHostUrl != null)
        {
            // The app's home is folder/files, so the settings file has to be in it before the app
            // starts.
            var settings = Directory.CreateDirectory(Path.Combine(_folder, "files")).FullName;
            File.WriteAllText(Path.Combine(settings, "settings.json"), new JObject { ["ComboxHostUrl"] = comboxHostUrl }.ToString());
        }

        return Restart();
    }

    /// <summary>Starts the program again in the same folder, as the user does who closes the app and opens it again
    /// (once the work of the app closed has ended, where a ComboxDeviceFixture counts it).</summary>
    public static Activity Restart()
    {
        // Any app still open is closed before the new start, so only one runs on the container.
        AndroidHost.CloseApplication();
        (SynchronizationContext.Current as ComboxDeviceFixture.AppWork)?.WaitForEnd();
        AndroidHost.StartApplication<MainApplication>(_folder);
        return AndroidHost.StartLauncher();
    }

    /// <summary>The view model of the screen shown (the top activity's), once it is one of this type (10 s at most).</summary>
    public static async Task<TViewModel> WaitForScreen<TViewModel>()
    {
        // 100 tries 100 ms apart, which gives the 10 s.
        for (var waited = 0; waited < 100; waited++)
        {
            // The top activity may not be an MvvmCross view yet, or may still show the previous
            // screen; either way the loop polls again.
            if ((AndroidHost.TopActivity as IMvxView)?.ViewModel is TViewModel viewModel)
            {
                return viewModel;
            }

            await Task.Delay(100);
        }

        throw new TimeoutException($"{typeof(TViewModel).Name} was not shown");
    }

    /// <summary>The first start as the user taps through it, behind the licence check (InitialDataArchive), the
    /// Combox's database configuration skipped (or logged in with the role password given): it ends on Home.</summary>
    public static async Task FirstStart(ComboxDeviceFixture combox, string rolePassword = null)
    {
        Start(combox.Device.HostUrl);
        await FirstStartFromEula(rolePassword);
    }

    /// <summary>The first start from the licence agreement shown on (the app's data deleted), as FirstStart.</summary>
    public static async Task FirstStartFromEula(string rolePassword = null)
    {
        await InitialDataArchive.Write(Mvx.IoCProvider.Resolve<IFileSystemService>(), ComboxDeviceFixture.DatabasePassword);
        await (await WaitForScreen<EulaViewModel>()).AgreeTermsCommand.ExecuteAsync();
        // This screen goes on to the password screen by itself once its initialization has ended.
        await (await WaitForScreen<ConnectToComboxViewModel>()).InitializeTask;
        var password = await WaitForScreen<SetPasswordViewModel>();
        // Both fields take the same value, or the password screen would not go on.
        password.Password = password.RepeatPassword = AppPassword;
        await password.ContinueCommand.ExecuteAsync();
        var configuration = await WaitForScreen<DatabasePasswordViewModel>();
        configuration.Password = rolePassword;
        // With no role password the database configuration is skipped; with one, the app logs in
        // with it.
        await (rolePassword == null ? configuration.SkipCommand : configuration.LoginCommand).ExecuteAsync();
        await (await WaitForScreen<InitialSetupViewModel>()).InitializeTask;
    }

    /// <summary>The view model of the fragment that the main screen shows.</summary>
    public static async Task<object> ShownInMain()
    {
        await WaitForScreen<MainViewModel>();
        // Main shows exactly one fragment; none or several fails the test here.
        return ((IMvxView)Assert.Single(((FragmentActivity)AndroidHost.TopActivity).SupportFragmentManager.Fragments)).ViewModel;
    }

    /// <summary>From Home: the home button given (0 Commissioning, 1 Maintenance, 2 Installed boiler operation), a new
    /// boiler of the brand and type given (rows of their lists) named Kitchen, its owner info saved as it stands. The
    /// app then goes on by itself to the new report (and its operation: SelectBoilerViewModel.GoToNextStep).</summary>
    public static async Task NewBoiler(int homeButton, int brand = 0, int type = 0)
    {
        var home = (HomeViewModel)await ShownInMain();
        await home.RowSelectedCommand.ExecuteAsync(home.HomescreenButtons[homeButton]);
        var select = await WaitForScreen<SelectBoilerViewModel>();
        await select.InitializeTask;
        await select.Cells.OfType<DropDownListCellModel>().First().OnClickCommand.ExecuteAsync(); // the brand
        var brands = await WaitForScreen<BoilerBrandNameListViewModel>();
        await brands.InitializeTask;
        await brands.SelectCommand.ExecuteAsync(brands.ItemsSource[brand]);
        // The brand list has closed, so the selection screen is waited for again before the type
        // is chosen.
        await (await WaitForScreen<SelectBoilerViewModel>()).Cells.OfType<DropDownListCellModel>().Last().OnClickCommand.ExecuteAsync(); // the type
        var types = await WaitForScreen<BoilerTypeListViewModel>();
        await types.InitializeTask;
        await types.SelectCommand.ExecuteAsync(types.ItemsSource[type]);
        var nickname = (await WaitForScreen<SelectBoilerViewModel>()).Cells.OfType<TextCellModel>().First();
        nickname.Value = "Kitchen";
        nickname.TextChangedCommand.Execute(); // the typing ends: the list offers the new boiler (after a short delay)
        // Up to 10 s for the row offering the new boiler. If it never comes, First below throws.
        for (var waited = 0; waited < 100 && select.Cells.OfType<DetailCellModel>().All(c => c.InputType != DetailCellInputType.PlusType); waited++)
        {
            await Task.Delay(100);
        }

        // The plus-type detail row is the one that adds the boiler named above.
        await select.Cells.OfType<DetailCellModel>().First(c => c.InputType == DetailCellInputType.PlusType).OnClickCommand.ExecuteAsync();
        await (await WaitForScreen<BoilerOwnerInfoViewModel>()).SaveCommand.ExecuteAsync();
    }

    /// <summary>Taps the button, radio choice or popup item with this text once a dialog or popup shows it (10 s at
    /// most), as the host example does.</summary>
    public static async Task Tap(string text)
    {
        for (var waited = 0; waited < 100; waited++)
        {
            // Windows are searched from the topmost down, so a dialog's choice is found before the
            // same text on a window below it.
            var choice = AndroidHost.Windows.Reverse().SelectMany(Screen.Choices).FirstOrDefault(c => c.Text == text);
            // As long as nothing with this text is shown, the choice found has no Tap.
            if (choice.Tap != null)
            {
                choice.Tap();
                return;
            }

            await Task.Delay(100);
        }

        throw new TimeoutException($"{text} was not shown");
    }

    /// <summary>The other app that the app asks with this action (the gallery, the folder picker) returns this file.</summary>
    public static async Task Answer(string action, string path)
    {
        // Only the newest request to another app is checked. After 10 s the result is set whatever
        // it asked for.
        for (var waited = 0; waited < 100 && AndroidHost.OtherAppIntents.LastOrDefault()?.Action != action; waited++)
        {
            await Task.Delay(100);
        }

        // The path is handed to the app as a file URI in the result's data.
        AndroidHost.SetActivityResult(Result.Ok, new Intent(null, Android.Net.Uri.Parse(new Uri(path).AbsoluteUri)));
    }

    /// <summary>On the service report shown: its FAB's "add operation" dialog, the row of this operation tapped.</summary>
    public static async Task OpenOperation(string name)
    {
        await WaitForScreen<ServiceReportViewModel>();
        AndroidHost.TopActivity.FindViewById(Resource.Id.fab).PerformClick();
        // The dialog has to be present right after the click. Single fails if it is missing or
        // shown twice.
        var dialog = (ServiceReportDialogViewModel)((FragmentActivity)AndroidHost.TopActivity).SupportFragmentManager.Fragments.OfType<DialogView>().Single().ViewModel;
        // Exactly one item may carry this name; the command is cast so that its selection can be
        // awaited.
        await ((IMvxAsyncCommand<ServiceReportDialogItemViewModel>)dialog.ItemSelectedCommand).ExecuteAsync(dialog.Items.Single(i => i.Name == name));
    }

    /// <summary>"Add comment" of a checklist action's menu: the comment and photo screen.</summary>
    public static async Task<CommentAndPhotoViewModel> AddComment(ActionTextCellModel action)
    {
        // The menu command is started but not awaited: it ends only once an item of its menu has
        // been tapped.
        var more = Screen.RunOnRow(action, nameof(action.MoreCommand));
        await Tap("Add comment");
        await more;
        var comment = await WaitForScreen<CommentAndPhotoViewModel>();
        await comment.InitializeTask;
        return comment;
    }

    /// <summary>Waits until the app has done what the condition says (10 s at most).</summary>
    public static async Task Until(Func<bool> condition)
    {
        // The condition is checked before the first wait, so one that already holds returns at
        // once.
        for (var waited = 0; !condition(); waited++)
        {
            // After 100 waits of 100 ms the test fails through an assertion, not a timeout
            // exception.
            Assert.True(waited < 100, "not within 10 s");
            await Task.Delay(100);
        }
    }
}
