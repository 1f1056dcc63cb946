/*
 * Named set of default values. DefaultParameter is filled through
 * DefaultParameter.DefaultParameterSetId, also on recursive reads.
 */
using System.Collections.Generic;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class DefaultParameterSet : ProductBaseEntity
{
        public string LocalizedStringKey { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead)]
        public List<DefaultParameter> DefaultParameter { get; set; }
}
