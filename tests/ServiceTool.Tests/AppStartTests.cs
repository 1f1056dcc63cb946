using Android.App;
using Droid;
using Droid.Views;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using MvvmCross;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.Fragments;
using Xunit;

namespace ServiceTool.Tests;

/// <summary>
/// Each test starts the program in a new folder through AppHost.
/// </summary>
public class AppStartTests
{
    [Fact]
    public void TheProgramStartsAtTheLicenceAgreement()
    {
        var screen = AppHost.Start();

        Assert.IsType<EulaViewModel>(Assert.IsType<EulaView>(screen).ViewModel);
    }

    [Fact]
    public void TheContainerAsTheAppLeftItBuildsEveryScreenTheAppNavigatesTo()
    {
        AppHost.Start();
        // The same text as AppHost.AppPassword.
        Mvx.IoCProvider.Resolve<ISecurityService>().UnlockDatabase("app password"); // as the password screen does

        // some screens have conditions of their own (a database file browser before Android 11, a setup saved
        // before): only a service that nothing registers fails here
        Assert.All(ScreenViewModels(), viewModel =>
            Assert.DoesNotContain("Failed to resolve type", Record.Exception(() => Mvx.IoCProvider.IoCConstruct(viewModel))?.Message ?? ""));
    }

    /// <summary>The view models of the app's activities and of the fragments it presents.</summary>
    private static IEnumerable<Type> ScreenViewModels()
        => typeof(MainApplication).Assembly.GetTypes()
            .Where(t => !t.IsAbstract && (t.IsSubclassOf(typeof(Activity)) || t.IsDefined(typeof(MvxFragmentPresentationAttribute), false)))
            .Select(t =>
            {
                // Walks up the base types until MvxActivity<> or MvxFragment<> is reached; its
                // type argument is the view model.
                for (var type = t; type != null; type = type.BaseType)
                {
                    if (type.IsGenericType && type.GetGenericTypeDefinition() is var definition
                                           && (definition == typeof(MvxActivity<>) || definition == typeof(MvxFragment<>)))
                    {
                        return type.GetGenericArguments()[0];
                    }
                }

                // A type that derives from neither has no view model and is filtered out below.
                return null;
            })
            .Where(t => t != null);
}
