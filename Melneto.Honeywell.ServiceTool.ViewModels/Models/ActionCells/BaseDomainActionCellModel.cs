/*
 * Adds to the action cell base the ActionLog that records an action's result, plus the domain
 * storage that persists it. SaveActionLog writes the log through
 * ServiceReports.InsertOrUpdateActionLog and keeps the returned instance, so later saves and reads
 * use that stored copy.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using System;
using Action = Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products.Action;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells
{
    public class BaseDomainActionCellModel : BaseActionCellModel
    {
        private ActionLog _actionLogModel;

        public ActionLog ActionLogModel
        {
            get => _actionLogModel;
            internal set
            {
                if (Equals(_actionLogModel, value))
                {
                    return;
                }

                _actionLogModel = value;

                RaisePropertyChanged(() => ActionLogModel);
            }
        }

        protected readonly IServiceToolDomainStorage DomainStorage;
        public BaseDomainActionCellModel(IServiceToolDomainStorage domainStorage, Action action)
            : base(null, action)
        {
            DomainStorage = domainStorage;
        }

        /// <summary>
        /// Overrides copy their UI state into the log and then call this, as ActionTextCellModel
        /// does. It does nothing while no log is set.
        /// </summary>
        public virtual void SaveActionLog()
        {
            if (ActionLogModel != null)
            {
                ActionLogModel = DomainStorage.ServiceReports.InsertOrUpdateActionLog(ActionLogModel);
            }
        }
    }
}
