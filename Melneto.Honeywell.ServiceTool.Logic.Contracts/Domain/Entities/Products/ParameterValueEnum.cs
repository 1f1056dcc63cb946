/*
 * Enumeration of named choices. Recursive reads load both its choices and the parameters that
 * reference it through ParameterValueEnumId.
 */
using System.Collections.Generic;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products
{
    public class ParameterValueEnum : ProductBaseEntity
    {
        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead)]
        public List<ParameterValueEnumChoice> ParameterValueEnumChoices { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead)]
        public List<Parameter> Parameters { get; set; }
    }
}
