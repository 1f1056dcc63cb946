/*
 * Common base for action cells, holding the bound Action, an Editable flag and localization
 * helpers. LocalizedTextSource builds a language binder keyed by the runtime class name, so each
 * subclass reads texts from its own namespace. Subclasses use GetDatabaseLocalizedText for keys
 * stored in the database and DeserializeData to read an action's JSON settings.
 */
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using MvvmCross;
using MvvmCross.Localization;
using Newtonsoft.Json;
using System;
using Action = Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products.Action;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells
{
    public class BaseActionCellModel : BaseCellModel
    {
        /// <summary>
        /// GetType returns the concrete subclass, so ActionTextCellModel texts are looked up under
        /// that name. A new binder is created on every read.
        /// </summary>
        public IMvxLanguageBinder LocalizedTextSource => new MvxLanguageBinder("", GetType().Name);

        public IMvxLanguageBinder TextSource => LocalizedTextSource;

        private bool _editable;

        public bool Editable
        {
            get => _editable;
            set
            {
                if (_editable == value)
                {
                    return;
                }
                _editable = value;
                RaisePropertyChanged(() => Editable);
            }
        }

        private Action _action;

        public Action Action
        {
            get => _action;
            private set
            {
                if (Equals(_action, value))
                {
                    return;
                }

                _action = value;

                RaisePropertyChanged(() => Action);
            }
        }

        protected BaseActionCellModel() : base(null)
        {
        }

        public BaseActionCellModel(string title, Action action) : base(title)
        {
            Action = action;
        }

        /// <summary>
        /// Falls back to the key itself when the service returns null, so a missing translation
        /// shows the raw key.
        /// </summary>
        protected string GetDatabaseLocalizedText(string key)
        {
            return Mvx.IoCProvider.Resolve<IDatabaseLocalizedStringService>().GetLocalizedString(key) ?? key;
        }

        /// <summary>
        /// Any parse failure, including a null string, yields default(T), which is null for
        /// classes, so callers must check for null.
        /// </summary>
        protected T DeserializeData<T>(string data)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(data);
            }
            catch
            {
                return default(T);
            }
        }
    }
}
