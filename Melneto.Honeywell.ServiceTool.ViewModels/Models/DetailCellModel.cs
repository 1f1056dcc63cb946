/*
 * Cell model for a boiler entry with a title, subtitle, owner and input type. MoreCommand is built
 * lazily and shows a context menu with edit and delete choices. Edit navigates to the owner-info
 * edit screen for Id. Delete asks for confirmation, removes that boiler's database data, and
 * invokes BoilerDeleted. All services are resolved from the MvvmCross IoC container when the
 * command runs, not injected.
 */
using System;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.Abstract;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.Types;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class DetailCellModel : BaseCellModel, IAutoSizeCellModel
    {
        private int _id;
        private IMvxAsyncCommand _onClickCommand;
        private IMvxAsyncCommand _moreCommand;

        public int Id
        {
            get { return _id; }
            set
            {
                if (_id == value)
                    return;

                _id = value;
                RaisePropertyChanged(nameof(Id));
            }
        }

        public string Subtitle { get; }
        public bool ShowMore { get; }
        public string Owner { get; }
        public DetailCellInputType InputType { get; }
        /// <summary>
        /// This is a public delegate field rather than an event, so any holder can replace or
        /// invoke it; when it is null, deletion notifies no one.
        /// </summary>
        public EventHandler BoilerDeleted;

        /// <summary>
        /// This overload leaves Id at 0, and 0 is then the id that MoreCommand would edit or
        /// delete.
        /// </summary>
        public DetailCellModel(string title, string subtitle, bool showMore, string owner = "", DetailCellInputType inputType = DetailCellInputType.MoreType)
            : base(title)
        {
            Subtitle = subtitle;
            ShowMore = showMore;
            InputType = inputType;
            Owner = owner;
        }

        public DetailCellModel(int id, string title, string subtitle, bool showMore, string owner = "", DetailCellInputType inputType = DetailCellInputType.MoreType)
            : base (title)
        {
            Id = id;
            Subtitle = subtitle;
            ShowMore = showMore;
            InputType = inputType;
            Owner = owner;
        }

        public IMvxAsyncCommand OnClickCommand
        {
            get { return _onClickCommand; }
            set
            {
                if (Equals(_onClickCommand, value))
                    return;

                _onClickCommand = value;
                RaisePropertyChanged(nameof(OnClickCommand));
            }
        }

        public IMvxAsyncCommand MoreCommand
        {
            get
            {
                // ??= builds the command on the first read and returns the same instance
                // afterwards.
                return _moreCommand ??= new MvxAsyncCommand(async () =>
                {
                    // The two choices map to index 0 for edit and 1 for delete; any other returned
                    // index falls through the switch and nothing happens.
                    var chosenIndex = await Mvx.IoCProvider.Resolve<IUserInteractionProvider>()
                        .ContextMenuSelectChoiceAsync(Id,
                            new[] {LocalizedStrings.GetString("EditBoilerInfo"), LocalizedStrings.GetString("DeleteBoiler")},
                            LocalizedStrings.GetString("Cancel"));
                    switch (chosenIndex)
                    {
                        case 0:
                            //edit
                            var parameter = new BoilerOwnerInfoEditViewModel.Parameter { BoilerId = Id };
                            await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<BoilerOwnerInfoEditViewModel, BoilerOwnerInfoEditViewModel.Parameter>(parameter);
                            break;
                        case 1:
                            //delete
                            var isConfirm = await Mvx.IoCProvider.Resolve<IUserInteractionProvider>().ConfirmAsync(
                                LocalizedStrings.GetString("DeletingBoilerDialogMessage"),
                                LocalizedStrings.GetString("Ok"),
                                LocalizedStrings.GetString("Cancel"),
                                LocalizedStrings.GetString("DeletingBoilerDialogTitle"));
                            
                            // BoilerDeleted is invoked with null event args right after
                            // DeleteBoilerData returns; nothing happens when the dialog is
                            // declined.
                            if (isConfirm)
                            {
                                Mvx.IoCProvider.Resolve<IDeleteDatabaseDataService>().DeleteBoilerData(Id);
                                BoilerDeleted?.Invoke(this, null);
                            }
                            break;
                    }
                    
                }, null, false);
            }
        }
    }
}
