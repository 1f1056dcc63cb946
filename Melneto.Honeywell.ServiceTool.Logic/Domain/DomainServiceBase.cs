/*
 * Shared base that hands domain services the storage instance given at construction, which may be
 * null.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;

namespace Melneto.Honeywell.ServiceTool.Logic.Domain
{
    public abstract class DomainServiceBase
    {
        protected readonly IServiceToolDomainStorage DomainStorage;

        public DomainServiceBase(IServiceToolDomainStorage domainStorage)
        {
            DomainStorage = domainStorage;
        }
    }
}
