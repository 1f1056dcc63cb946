/*
 * Presents the available languages as a selectable list and applies the user's choice.
 * InitFromBundle builds one LanguageItemViewModel per language name taken from the settings
 * storage, and SelectCommand passes a tapped item to SelectItem. SelectItem stores the culture
 * name and publishes a LanguageChangedMessage only when the chosen language differs from the
 * current one, and it closes the screen in either case.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.Messages;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using Melneto.Honeywell.ServiceTool.Localization;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    public class LanguageListViewModel : DomainViewModelBase
    {
        private List<LanguageItemViewModel> _itemsSource;
        private IMvxAsyncCommand<LanguageItemViewModel> _selectCommand;
        private readonly IMvxMessenger _messenger;
        private readonly ISettingsStorageService _settingsStorageService;

        public List<LanguageItemViewModel> ItemsSource
        {
            get => _itemsSource;
            set
            {
                // The static Equals compares List instances by reference. Assigning the same
                // instance raises no notification, while a new list with identical items still
                // does.
                if (Equals(_itemsSource, value))
                {
                    return;
                } //end if

                _itemsSource = value;
                RaisePropertyChanged(() => ItemsSource);
            } //end set
        } //end property ItemsSource

        /// <summary>
        /// Created lazily on first access and cached for later reads.
        /// </summary>
        public IMvxAsyncCommand<LanguageItemViewModel> SelectCommand => _selectCommand
                                                                        ?? (_selectCommand =
                                                                            new MvxAsyncCommand<LanguageItemViewModel>(
                                                                                SelectItem));

        public LanguageListViewModel(IServiceToolDomainStorage domainStorage, IMvxMessenger messenger,
            ISettingsStorageService settingsStorageService) : base(domainStorage)
        {
            _messenger = messenger;
            _settingsStorageService = settingsStorageService;

            Title = GetLocalizedString("Title");
        }

        public async Task SelectItem(LanguageItemViewModel item)
        {
            // Only the two-letter language codes are compared, ignoring case. If
            // CurrentLanguageCode is "en", choosing a culture named "en-GB" gives "en" and counts
            // as no change, so nothing is stored or published.
            if (!string.Equals(item.SelectedCulture.TwoLetterISOLanguageName, LocalizedStrings.CurrentLanguageCode,
                    StringComparison.OrdinalIgnoreCase))
            {
                // The full culture name (such as "de-DE") is stored and published, not the
                // two-letter code used in the comparison above.
                _settingsStorageService.CurrentLanguage = item.SelectedCulture.Name;

                _messenger.Publish(new LanguageChangedMessage(this, item.SelectedCulture.Name));
            } //end if

            // Runs on both paths, so picking the current language just closes the list.
            await _navigationService.Close(this);
        } //end method SelectItem

        protected override void InitFromBundle(IMvxBundle parameters)
        {
            // The new list is assigned, which raises the notification, and is then filled in
            // place. List<T> raises no per-item notifications.
            ItemsSource = new List<LanguageItemViewModel>();

            var languages = _settingsStorageService.AvailableLanguages;
            foreach (var language in languages)
            {
                // The CultureInfo constructor throws CultureNotFoundException for a name it does
                // not recognize.
                ItemsSource.Add(new LanguageItemViewModel(new System.Globalization.CultureInfo(language)));
            } //end foreach

            base.InitFromBundle(parameters);
        } //end method InitFromBundle
    } //end class LanguageListViewModel
} //end namespace
