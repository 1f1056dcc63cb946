/*
 * Common base for view models in the app. At construction it subscribes to language-change
 * messages, and on each one it calls OnLanguageChanged and then notifies bindings of both text
 * sources. It provides Title and SubTitle with change notification. It looks up localized strings
 * from resource text and from database services, falling back to the key, and loads localized blob
 * data. A pause flag lets OnPause and OnResume run only on a real change of state. Dispose
 * releases the messenger subscription, and services are resolved from the MvvmCross IoC container
 * where they are used.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Localization;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System;
using System.Linq.Expressions;
using Melneto.Honeywell.ServiceTool.ViewModels.Messages;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base
{
    public abstract class ViewModelBase : MvxViewModel, IMvxLocalizedTextSourceOwner, IDisposable
    {
        private string title;
        private string subTitle;
        private MvxSubscriptionToken _languageChangedSubscriptionToken;
        
        protected readonly IMvxNavigationService _navigationService;

        protected ViewModelBase()
        {
            // The token keeps the subscription; Dispose releases it.
            _languageChangedSubscriptionToken = Mvx.IoCProvider.Resolve<IMvxMessenger>()
                .Subscribe<LanguageChangedMessage>(LanguageChanged);
            _navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
        }

        /// <summary>
        /// Each read creates a new command that closes this view model through the navigation
        /// service.
        /// </summary>
        public ICommand BackCommand => new MvxAsyncCommand(Close);

        /// <summary>
        /// Gets the title of the current view model
        /// </summary>
        public string Title
        {
            get => title;
            protected set
            {
                // Ordinal comparison means only an exact change raises a notification; setting the
                // same text again does nothing.
                if (string.Equals(title, value, StringComparison.Ordinal))
                {
                    return;
                }

                title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        /// <summary>
        /// Gets the subtitle of the current view model
        /// </summary>
        public string SubTitle
        {
            get => subTitle;
            protected set
            {
                if (string.Equals(subTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                subTitle = value;
                RaisePropertyChanged(() => SubTitle);
            }
        }

        /// <summary>
        /// The binder is keyed by the concrete type name, so each derived view model looks up its
        /// own texts; a new binder is built on every access.
        /// </summary>
        public IMvxLanguageBinder LocalizedTextSource => new MvxLanguageBinder(string.Empty, GetType().Name);
        public IMvxLanguageBinder TextSource => LocalizedTextSource;

        /// <summary>
        /// Starting as paused means the first Resume runs OnResume, while a Pause before any Resume
        /// does nothing.
        /// </summary>
        private bool _paused = true;

        public void Dispose()
        {
            _languageChangedSubscriptionToken?.Dispose();
            _languageChangedSubscriptionToken = null;
        }

        protected virtual void OnLanguageChanged()
        {

        }

        public string GetLocalizedString(string key)
        {
            // An empty or null key yields an empty string, and a key with no text yields the key
            // itself.
            if (string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }

            string val = LocalizedTextSource.GetText(key);

            if (!string.IsNullOrEmpty(val))
            {
                return val;
            }

            return key;
        }

        /// <summary>
        /// When the database service returns null, the key itself is returned.
        /// </summary>
        public string GetDatabaseLocalizedText(string key) => Mvx.IoCProvider.Resolve<IDatabaseLocalizedStringService>().GetLocalizedString(key) ?? key;

        public string GetDatabaseLocalizedText(string key, DependentObjectTypes depObjType, int depObjId)
            => Mvx.IoCProvider.Resolve<IDatabaseLocalizedString2DService>().GetLocalizedString(key, depObjType, depObjId) ?? key;

        public async Task<byte[]?> GetDatabaseLocalizedResourceData(
            string key, DependentObjectTypes depObjType = default(DependentObjectTypes), int? depObjId = null)
        {
            // Returns null for a blank key, or when a dependent object type is given without a
            // positive id; for example, a non-default type with id 0 gives null.
            if (string.IsNullOrWhiteSpace(key) || (depObjType != default(DependentObjectTypes) && (depObjId == null || depObjId < 1)))
            {
                return null;
            }

            // With the default type and no id, 0 is passed as the id.
            string filePath = GetDatabaseLocalizedText(key, depObjType, depObjId ?? 0);
            // A result equal to the key means no localized path was found, because of the fallback
            // above; a missing blob file also gives null.
            if ((filePath == key) || !Mvx.IoCProvider.Resolve<IBlobStoreService>().FileExists(BlobStorageMode.BlobsOnly, filePath))
            {
                return null;
            }

            return await Mvx.IoCProvider.Resolve<IBlobStoreService>().ReadAllBytes(BlobStorageMode.BlobsOnly, filePath);
        }

        /// <summary>
        /// Runs when pausing of the view model is requested
        /// </summary>
        public void Pause()
        {
            // Pause and Resume are guarded by the flag, so repeated calls in the same direction
            // are ignored.
            if (!_paused)
            {
                _paused = true;
                OnPause();
            }
        }

        /// <summary>
        /// Runs when resuming of the view model is requested
        /// </summary>
        public void Resume()
        {
            if (_paused)
            {
                _paused = false;
                OnResume();
            }
        }

        /// <summary>
        /// Runs when pausing has been fully completed
        /// </summary>
        protected virtual void OnPause()
        {
        }

        /// <summary>
        /// Runs when resuming has been fully completed
        /// </summary>
        protected virtual void OnResume()
        {
        }

        /// <summary>
        /// Derived view models can override this to run steps around closing.
        /// </summary>
        public virtual async Task Close() => await _navigationService.Close(this);

        /// <summary>
        /// async void fits the messenger callback; OnLanguageChanged runs before the rebinding, so
        /// overrides can update their state first.
        /// </summary>
        private async void LanguageChanged(LanguageChangedMessage message)
        {
            OnLanguageChanged();
            await RaisePropertyChanged(() => TextSource);
            await RaisePropertyChanged(() => LocalizedTextSource);
        }
    }
}
