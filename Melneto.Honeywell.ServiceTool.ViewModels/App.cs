using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Objects;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.ViewModels;

namespace Melneto.Honeywell.ServiceTool.ViewModels
{
    /// <summary>
    /// The application: registers the services of the view models and starts at the licence agreement
    /// </summary>
    public class App : MvxApplication
    {
        public override void Initialize()
        {
            // Every creatable type of this assembly whose name ends in Service becomes one shared
            // instance per interface, created on first resolve.
            CreatableTypes(typeof(App).Assembly)
                .EndingWith("Service")
                .AsInterfaces()
                .RegisterAsLazySingleton();
            // This registration comes after the scan, so it replaces the shared instance: every
            // resolve of IRuntimeErrorService gets a new RuntimeErrorService.
            Mvx.IoCProvider.RegisterType<IRuntimeErrorService, RuntimeErrorService>(); // one screen's rows and reading

            CreatableTypes(typeof(App).Assembly)
                .EndingWith("Factory")
                .AsInterfaces()
                .RegisterAsLazySingleton();

            // Listeners are not shared: each resolve creates a new one.
            CreatableTypes(typeof(App).Assembly)
                .EndingWith("Listener")
                .AsInterfaces()
                .RegisterAsDynamic();

            RegisterAppStart<EulaViewModel>();
        }

        /// <summary>
        /// Points the Combox client at the Combox of the settings and gives it the role password saved there
        /// (and saves it there when it changes). The client watches the connection from its construction on:
        /// a second start right after it could cancel that check.
        /// </summary>
        protected void SetUpIComboxClient(ISettingsStorageService settingsStorageService)
        {
            var comboxClient = Mvx.IoCProvider.Resolve<IComboxClient>();
            var configuration = comboxClient.Configuration;

            configuration.HostUrl = settingsStorageService.ComboxHostUrl;

            var passwordConfiguration = settingsStorageService.DatabasePasswordConfiguration;
            // When nothing has been saved, the client keeps its own role settings.
            if (passwordConfiguration != null)
            {
                configuration.UseDefaultRole = passwordConfiguration.UseDefaultRole;
                configuration.SetRolePassword(passwordConfiguration.DatabasePasswordHash);
            }

            // Keeps the saved settings in step with the client. Any later change of the role or of
            // the password hash is written back as a whole new configuration.
            configuration.PropertyChanged += (sender, args) =>
            {
                // Other properties, HostUrl among them, are not written back from here.
                if (args.PropertyName is nameof(IComboxClientConfiguration.UseDefaultRole) or nameof(IComboxClientConfiguration.RolePasswordHash))
                {
                    settingsStorageService.DatabasePasswordConfiguration = new DatabasePasswordConfiguration
                    {
                        UseDefaultRole = configuration.UseDefaultRole,
                        DatabasePasswordHash = configuration.RolePasswordHash
                    };
                }
            };
        }
    }
}
