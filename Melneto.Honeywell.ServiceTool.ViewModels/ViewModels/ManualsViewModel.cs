/*
 * Lists the available manuals and opens a chosen one as a PDF. The constructor reads the manual
 * entities from domain storage and wraps each in a ManualCellModel. It sets them as one titled
 * collection, so the list is built once, when the view model is created. Selecting a cell through
 * ItemSelectedCommand reads the file bytes from the blob store while a loading dialog is shown.
 * The bytes are then passed to the user interaction provider for display.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.Logic.Contracts;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using MvvmCross.Commands;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    public class ManualsViewModel : DomainViewModelBase
    {
        private IMvxAsyncCommand<BaseCellModel> _itemSelectedCommand;
        private readonly ISettingsStorageService _settingsStorageService;
        private readonly IUserInteractionProvider _userInteractionProvider;
        private readonly IBlobStoreService _blobStoreService;
        /// <summary>
        /// The command is created on first access and reused afterwards.
        /// </summary>
        public IMvxAsyncCommand<BaseCellModel> ItemSelectedCommand =>
            _itemSelectedCommand ??= new MvxAsyncCommand<BaseCellModel>(SelectedItem);

        public ManualsViewModel(
            IServiceToolDomainStorage domainStorage,  
            ISettingsStorageService settingsStorageService,
            IUserInteractionProvider userInteractionProvider,
            IBlobStoreService blobStoreService
        ) :
            base(domainStorage)
        {
            _settingsStorageService = settingsStorageService;
            _userInteractionProvider = userInteractionProvider;
            _blobStoreService = blobStoreService;
            Title = GetLocalizedString(nameof(Title));
            LoadManuals();
        }

        private void LoadManuals()
        {
            var entities = DomainStorage.ManualsFiles.GetManualsList().ToList();
            var cells = new ObservableCollection<BaseCellModel>();
            foreach (var entity in entities)
            {
                cells.Add(new ManualCellModel(entity));
            }

            var data = new TitledCollection<BaseCellModel>(GetLocalizedString("ListOfManuals"), cells);
            SetCells(data);
        }
         /// <summary>
         /// Only the screen title is localized again here.
         /// </summary>
         protected override void OnLanguageChanged()
        {
            Title = GetLocalizedString(nameof(Title));
        }

        private async Task SelectedItem(BaseCellModel cellModel)
        {
            // Cells of another type, and manuals whose path is empty or whitespace, are ignored
            // and no dialog is shown.
            if (cellModel is not ManualCellModel manualCellModel ||
                string.IsNullOrWhiteSpace(manualCellModel.Path))
            {
                return;
            }
            var dialog = await _userInteractionProvider.LoadingDialogAsync();
            // Records whether the dialog was already closed, so the finally block only closes it
            // when the read threw before reaching the close call.
            var closed = false;
            try
            {
                var bytes = await _blobStoreService.ReadAllBytes(BlobStorageMode.AbsolutePath, manualCellModel.Path);
                // The dialog is closed as soon as the bytes are read, before ShowPDF is awaited.
                dialog.Close();
                closed = true;
                await _userInteractionProvider.ShowPDF(bytes);
            }
            finally
            {
                // Exceptions from the read are not caught here; they still propagate to the
                // command after the dialog is closed.
                if (!closed)
                {
                    dialog.Close();
                }
            }
        }
       
    }
}
