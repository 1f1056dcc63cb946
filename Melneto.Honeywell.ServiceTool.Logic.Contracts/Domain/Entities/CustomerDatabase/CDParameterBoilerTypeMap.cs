/*
 * Declares a product entity that links one boiler type id to an array of parameter ids.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.CustomerDatabase
{
    public class CDParameterBoilerTypeMap : ProductBaseEntity
    {
        public int BoilerTypeId { get; set; }

        public int[] ParameterIds { get; set; }
    }
}
