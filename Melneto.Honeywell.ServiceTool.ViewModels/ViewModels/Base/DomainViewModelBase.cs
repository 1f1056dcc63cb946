/*
 * Adds a domain storage reference, passed in by the constructor, to the cell-based view model base
 * for derived view models to use.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base
{
    public abstract class DomainViewModelBase : CellsViewModelBase
    {
        protected readonly IServiceToolDomainStorage DomainStorage;

        protected DomainViewModelBase(IServiceToolDomainStorage domainStorage)
        {
            DomainStorage = domainStorage;
        }
    }
}
