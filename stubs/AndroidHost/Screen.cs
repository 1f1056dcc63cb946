// The host example's eyes and finger (Program.cs): what a user sees of the screen shown and what a tap on it does, read
// through the Android stand-in. The stand-in makes no item views (no binding engine), so the rows a user sees are the
// items of the view models' lists, and a tap on a row runs the command its item layout binds.
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Windows.Input;
using Android.App;
using Android.Content;
using Android.Provider;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Droid;
using Droid.Controls;
using Droid.Converters;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using PopupMenu = AndroidX.AppCompat.Widget.PopupMenu;

public static class Screen
{
    /// <summary>The top activity and its fragments (a dialog fragment it shows among them).</summary>
    public static IEnumerable<IMvxView> Views()
        => new Java.Lang.Object[] { AndroidHost.TopActivity }.Concat((AndroidHost.TopActivity as FragmentActivity)?.SupportFragmentManager.Fragments ?? new()).OfType<IMvxView>();

    /// <summary>The views' view models and the section a NavigationSectionViewModel shows.</summary>
    public static List<IMvxViewModel> ViewModels() => Views().Select(v => v.ViewModel)
        .SelectMany(v => new[] { v, v?.GetType().GetProperty("CurrentSectionViewModel")?.GetValue(v) as IMvxViewModel })
        .Where(v => v != null).Distinct().ToList();

    /// <summary>The rows on screen: the items of the view models' lists.</summary>
    public static List<(string Name, List<object> Rows)> Lists() => ViewModels().SelectMany(Values)
        .Where(v => v.Value is IEnumerable and not (string or byte[])).Select(v => (v.Name, ((IEnumerable)v.Value).Cast<object>().ToList())).ToList();

    public static List<(string Name, ICommand Command)> Commands(object owner = null)
        => (owner == null ? ViewModels().SelectMany(Values) : Values(owner)).Where(v => v.Value is ICommand).Select(v => (v.Name, (ICommand)v.Value)).ToList();

    /// <summary>The type of the row a command takes (IMvxCommand&lt;T&gt;), null for one without parameter.</summary>
    public static Type ParameterType(ICommand command) => command.GetType().GetInterfaces()
        .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IMvxCommand<>))?.GetGenericArguments()[0];

    /// <summary>Runs a command as a tap does; the work it started.</summary>
    public static Task Run(ICommand command, object parameter = null)
    {
        var type = ParameterType(command);
        var execute = (type == null ? typeof(IMvxAsyncCommand) : typeof(IMvxAsyncCommand<>).MakeGenericType(type)).GetMethod("ExecuteAsync");
        return execute.DeclaringType.IsInstanceOfType(command) ? (Task)execute.Invoke(command, [parameter]) : Task.Run(() => command.Execute(parameter));
    }

    /// <summary>Runs a command of a row on the view its item layout would show: tagged (Tag binding through
    /// JavaStringToStringConverter) with the row's ObjectTag or Id, the view on which a row menu opens its popup
    /// (UserInteractionProvider.ContextMenuSelectChoiceAsync finds it by its tag).</summary>
    public static Task RunOnRow(object row, string name)
    {
        var content = AndroidHost.TopActivity.FindViewById(Resource.Id.content) as ViewGroup;
        var tag = (row.GetType().GetProperty("ObjectTag") ?? row.GetType().GetProperty("Id"))?.GetValue(row);
        var view = new View(AndroidHost.TopActivity) { Tag = JavaStringToStringConverter.Convert(tag) };
        content?.AddView(view);
        try
        {
            return Run(Commands(row).FirstOrDefault(c => c.Name == name).Command ?? throw new ArgumentException($"No command {name}"));
        }
        finally
        {
            content?.RemoveView(view);
        }
    }

    /// <summary>Sets a field of a view model or row as typing or a switch does.</summary>
    public static void Set(object target, string name, string value)
    {
        var property = target.GetType().GetProperty(name) ?? throw new ArgumentException($"No field {name}");
        property.SetValue(target, Convert.ChangeType(value, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType, CultureInfo.InvariantCulture));
    }

    /// <summary>The view with this id (a name of Resource.Id) in the newest dialog, else in the top activity.</summary>
    public static View Find(string id, bool inDialogOnly = false)
    {
        var value = (int)(typeof(Resource.Id).GetField(id)?.GetRawConstantValue() ?? 0);
        return AndroidHost.Windows.OfType<AlertDialog>().LastOrDefault()?.View?.FindViewById(value)
               ?? (inDialogOnly || value == 0 ? null : AndroidHost.TopActivity.FindViewById(value));
    }

    /// <summary>What a window offers to tap: a dialog's radio choices and buttons, a popup's items.</summary>
    public static IEnumerable<(string Text, Func<bool> Tap)> Choices(Java.Lang.Object window) => window switch
    {
        AlertDialog dialog => Tree(dialog.View).OfType<RadioButton>().Select(r => (r.Text, (Func<bool>)r.PerformClick))
            .Concat(new[] { DialogButtonType.Positive, DialogButtonType.Negative, DialogButtonType.Neutral }
                .Select(b => dialog.GetButton((int)b)).Where(b => b != null).Select(b => (b.Text, (Func<bool>)b.PerformClick))),
        PopupWindow popup => Tree(popup.ContentView).OfType<TextView>().Select(t => (t.Text, (Func<bool>)t.PerformClick)),
        PopupMenu menu => Enumerable.Range(0, menu.Menu.Size()).Select(menu.Menu.GetItem)
            .Select(i => (i.Title, (Func<bool>)(() => menu.Menu.PerformIdentifierAction(i.ItemId, 0)))),
        _ => []
    };

    /// <summary>A dialog or popup asks the user, but for those left open by the work of the line (shown before it).</summary>
    public static bool Asks(IEnumerable<Java.Lang.Object> left) => AndroidHost.Windows.Except(left).Any(w => Choices(w).Any());

    /// <summary>The other app's part: answers the last StartActivityForResult with a file: URI (the camera writes the
    /// picture to the URI the app gave it) or "cancel".</summary>
    public static void Answer(string uri)
    {
        var intent = AndroidHost.OtherAppIntents.LastOrDefault() ?? throw new InvalidOperationException("No activity waits for a result");
        if (uri == "cancel")
        {
            AndroidHost.SetActivityResult(Result.Canceled, null);
        }
        else if (intent.Action == MediaStore.ActionImageCapture)
        {
            File.Copy(Android.Net.Uri.Parse(uri).Path, ((Android.Net.Uri)intent.Extras.Get(MediaStore.ExtraOutput)).Path, true);
            AndroidHost.SetActivityResult(Result.Ok, null);
        }
        else
        {
            AndroidHost.SetActivityResult(Result.Ok, new Intent(null, Android.Net.Uri.Parse(uri)));
        }
    }

    public static void Print()
    {
        Console.WriteLine(string.Join(", ", Views().Select(v => $"{v.GetType().Name} shows {v.ViewModel?.GetType().Name}")));
        foreach (var (viewModel, fields) in ViewModels().Select(v => (v, string.Join(", ", Fields(v, false)))).Where(v => v.Item2 != ""))
        {
            Console.WriteLine($"  {viewModel.GetType().Name}: {fields}");
        }

        foreach (var (name, rows) in Lists())
        {
            for (var i = 0; i < rows.Count; i++)
            {
                var commands = Commands(rows[i]).Select(c => c.Name).ToList();
                Console.WriteLine($"  {name}[{i}] {rows[i].GetType().Name}: {string.Join(", ", Fields(rows[i], true))}"
                                  + (commands.Any() ? $" {{{string.Join(", ", commands)}}}" : ""));
            }
        }

        Console.WriteLine($"commands: {string.Join(", ", Commands().Select(c => c.Name + (ParameterType(c.Command) is { } t ? $"({t.Name})" : "")).Distinct())}");
        if (AndroidHost.OptionsMenu is { } menu && menu.Size() > 0)
        {
            Console.WriteLine($"menu: {string.Join(", ", Enumerable.Range(0, menu.Size()).Select(menu.GetItem).Select(i => $"{i.ItemId} {i.Title}"))}");
        }

        foreach (var window in AndroidHost.Windows)
        {
            var texts = window is AlertDialog dialog
                ? new[] { dialog.Title, dialog.Message }.Concat(Tree(dialog.View).OfType<TextView>().Where(t => t is not Button && !string.IsNullOrEmpty(t.Text))
                    .Select(t => t is EditText ? $"{typeof(Resource.Id).GetFields().FirstOrDefault(f => (int)f.GetRawConstantValue() == t.Id)?.Name}={t.Text}" : t.Text))
                    .Concat(Tree(dialog.View).OfType<RobotoTextInputLayout>().Where(l => l.ErrorEnabled && !string.IsNullOrWhiteSpace(l.ErrorMessage)).Select(l => $"error={l.ErrorMessage}"))
                : window is Dialog ? [window.GetType().Name] : [];
            var choices = Choices(window).Select(c => c.Tap.Target is RadioButton r ? $"({c.Text}{(r.Checked ? ", ticked" : "")})"
                : $"[{c.Text}{(c.Tap.Target is View { Enabled: false } ? ", off" : "")}]");
            Console.WriteLine($"{(window is Dialog ? "dialog" : "popup")}: {string.Join(" ", texts.Where(t => !string.IsNullOrEmpty(t)).Concat(choices))}");
        }
    }

    /// <summary>An intent handed to another app: its action, type, data, attachment and output.</summary>
    public static string Describe(Intent intent) => intent.Action == Intent.ActionChooser
        ? Describe((Intent)intent.Extras.Get(Intent.ExtraIntent))
        : string.Join(" ", new object[] { intent.Action, intent.MimeType, intent.Data, intent.Extras?.Get(Intent.ExtraStream), intent.Extras?.Get(MediaStore.ExtraOutput) }.Where(v => v != null));

    private static IEnumerable<(string Name, object Value)> Values(object owner) => owner.GetType().GetProperties()
        .Where(p => p.GetIndexParameters().Length == 0).Select(p => (p.Name, Get(p, owner)));

    /// <summary>What a user reads of a screen's view model or a row: the fields that its class and the project's bases
    /// declare (not MvvmCross's): texts not empty, flags that are true, a row's numbers that are not 0 and a drop-down's
    /// picked item by its text.</summary>
    private static IEnumerable<string> Fields(object owner, bool numbers) => owner.GetType().GetProperties()
        .Where(p => p.GetIndexParameters().Length == 0 && p.DeclaringType.Namespace?.StartsWith("Melneto.") == true)
        .Select(p => (p.Name, Value: Get(p, owner))).Select(f => f.Value switch
        {
            string text and not "" => $"{f.Name}={Short(text)}",
            true => f.Name,
            int or long or double or decimal when numbers && Convert.ToDouble(f.Value) != 0 => $"{f.Name}={Convert.ToString(f.Value, CultureInfo.InvariantCulture)}",
            { } item when f.Name == "SelectedItem" => $"{f.Name}={Short(item.ToString())}",
            _ => null
        }).Where(f => f != null);

    private static object Get(PropertyInfo property, object owner)
    {
        try
        {
            return property.GetValue(owner);
        }
        catch (TargetInvocationException)
        {
            return null;
        }
    }

    private static string Short(string text) => text.Length > 40 ? text[..40].ReplaceLineEndings(" ") + "…" : text.ReplaceLineEndings(" ");

    private static IEnumerable<View> Tree(View view) => view is ViewGroup group
        ? Enumerable.Range(0, group.ChildCount).SelectMany(i => Tree(group.GetChildAt(i))).Prepend(view)
        : view == null ? [] : [view];
}
