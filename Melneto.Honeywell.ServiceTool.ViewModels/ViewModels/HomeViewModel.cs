/*
 * Home screen that builds its buttons from domain storage for the stored database configuration
 * id, with titles and subtitles localized from database keys. Selecting a row opens
 * SelectBoilerViewModel, passing the button's action as the boiler type. A language change reruns
 * Initialize so the texts are localized again.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.Logic.Contracts;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using MvvmCross.Commands;
using System.Linq;
using MvvmCross.ViewModels;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    public class HomeViewModel : DomainViewModelBase
    {
        IList<HomescreenButtonCellModel> _homescreenButtons;

        public IList<HomescreenButtonCellModel> HomescreenButtons
        {
            get { return _homescreenButtons; }
            private set { SetProperty(ref _homescreenButtons, value); }
        }

        private IMvxAsyncCommand<HomescreenButtonCellModel> _rowSelectedCommand;

        public IMvxAsyncCommand<HomescreenButtonCellModel> RowSelectedCommand
        {
            get
            {
                _rowSelectedCommand = _rowSelectedCommand ??
                       new MvxAsyncCommand<HomescreenButtonCellModel>(OnRowSelected);
                return _rowSelectedCommand;
            }
        }

        readonly ISettingsStorageService _settingsStorageService;

        public HomeViewModel(IServiceToolDomainStorage domainStorage, ISettingsStorageService settingsStorageService) : base(domainStorage)
        {
            _settingsStorageService = settingsStorageService;

            // Starts with an empty list so bindings never see null before Initialize fills it.
            HomescreenButtons = new List<HomescreenButtonCellModel>();
        }

        /// <summary>
        /// Reloads all buttons in the new language. Because the method is async void, nothing
        /// awaits it and its exceptions are not returned to a caller.
        /// </summary>
        protected override async void OnLanguageChanged()
        {
            await Initialize();
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            var buttons = DomainStorage.HomescreenButtons.GetAllButtonsForConfiguration(_settingsStorageService.DatabaseConfigurationId);
            // When storage returns no buttons, the current list is left as it is: empty on first
            // load, or the previous list after a language change.
            if(buttons.Any())
            {
                HomescreenButtons = buttons.Select(x =>
                {
                    var title = GetDatabaseLocalizedText(x.TitleLocalizedKey);
                    var subtitle = GetDatabaseLocalizedText(x.SubtitleLocalizedKey);
                    // A missing subtitle becomes an empty string. The title is passed through
                    // unchanged.
                    return new HomescreenButtonCellModel(title, subtitle ?? string.Empty, x.Action);
                }).ToList();
            }
        }

        async Task OnRowSelected(HomescreenButtonCellModel vm)
        {
            // Buttons whose action is Unknown do nothing when selected.
            if (vm.Action == SelectBoilerType.Unknown) return;
            
                var param = new SelectBoilerViewModel.Parameter() { Type = vm.Action };
                await _navigationService.Navigate<SelectBoilerViewModel, SelectBoilerViewModel.Parameter>(param);
        }
    }
}
