/*
 * Bundles what one action cell is built from, so the cell models take a single constructor
 * argument. It holds the action, the domain storage, the selected section type and the optional
 * section log, report parameter and default set, which stay null when not given.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance;
using MvvmCross;
using Action = Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products.Action;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Helpers
{
    /// <summary>
    /// What a cell of an action needs: the action, the storage, the values it is compared with
    /// (commissioning, last service, default set) and the section log it belongs to
    /// </summary>
    public class ActionParameterCellInitializer
    {
        public ActionParameterCellInitializer(Action action, IServiceToolDomainStorage domainStorage, ParameterSectionType selectedType,
            SectionLog currentSection = null, ServiceReportParameter parameter = null, DefaultParameterSet defaultSet = null)
        {
            ActionModel = action;
            DomainStorage = domainStorage;
            SelectedType = selectedType;
            CurrentSection = currentSection;
            Parameter = parameter;
            DefaultSet = defaultSet;
        }

        public Action ActionModel { get; }

        public IServiceToolDomainStorage DomainStorage { get; }

        public ParameterSectionType SelectedType { get; }

        public SectionLog CurrentSection { get; }

        public ServiceReportParameter Parameter { get; }

        public DefaultParameterSet DefaultSet { get; }

        /// <summary>
        /// Resolved from the MvvmCross container on every read and never stored, so the parser must
        /// be registered before this property is first used.
        /// </summary>
        public IComboxRepiceParser ComboxRepiceParser => Mvx.IoCProvider.Resolve<IComboxRepiceParser>();
    }
}
