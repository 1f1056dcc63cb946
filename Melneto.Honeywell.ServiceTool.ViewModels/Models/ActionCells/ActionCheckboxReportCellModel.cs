/*
 * A cell model that only forwards its action, section log and domain storage to the
 * ActionTextCellModel constructor, taking all of its state and behavior from that base without
 * adding any.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells
{
    public class ActionCheckboxReportCellModel : ActionTextCellModel
    {
        public ActionCheckboxReportCellModel(Logic.Contracts.Domain.Entities.Products.Action actionModel, SectionLog sectionLogModel, IServiceToolDomainStorage domainStorage) :
            base(actionModel, sectionLogModel, domainStorage) { }
    }
}
