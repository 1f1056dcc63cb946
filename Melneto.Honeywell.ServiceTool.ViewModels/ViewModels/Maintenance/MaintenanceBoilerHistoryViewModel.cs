/*
 * Runs a boiler history section with no cells of its own: it localizes its title and starts
 * parameter communication through the parameters setup service each time the screen resumes.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.ViewModels.Contracts;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Services;
using MvvmCross;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance
{
    public class MaintenanceBoilerHistoryViewModel : SectionViewModel, IOnlineOperation
    {
        private readonly IParametersSetupService _parametersSetupService;

        public bool UnregisterRecipes => true;
        

        public MaintenanceBoilerHistoryViewModel(Section section, SectionLog sectionLog, OperationContextRequestBy2 context) : base(section, sectionLog, context, true)
        {            

            Title = GetLocalizedString("Title");
            
            _parametersSetupService = Mvx.IoCProvider.Resolve<IParametersSetupService>();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Reading restarts on every resume and is cancelled in OnPause, so communication runs
            // only while the screen is active.
            _parametersSetupService.InitializeWithSection(this);
        }

        protected override void OnPause()
        {
            base.OnPause();
            StopComboxCommunication();
        }

        public void StopComboxCommunication()
        {
            _parametersSetupService.Cancel();
        }
    }
}
