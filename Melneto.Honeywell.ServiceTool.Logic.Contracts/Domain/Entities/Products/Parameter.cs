/*
 * Parameter definition linking a recipe by string key, an optional value enumeration, a boiler
 * type mapping and its recorded report values.
 */
using System.Collections.Generic;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class Parameter : ProductBaseEntity
{
    [ForeignKey(typeof(ComRecipe))]
    public string ComRecipeKey { get; set; }
    [ManyToOne]
    public ComRecipe ComRecipe { get; set; }

    [OneToOne]
    public ParameterBoilerTypeMap BoilerTypeMap { get; set; }

    /// <summary>
    /// Null means no ParameterValueEnum is linked.
    /// </summary>
    [ForeignKey(typeof(ParameterValueEnum))]
    public int? ParameterValueEnumId { get; set; }
    [ManyToOne]
    public ParameterValueEnum ParameterValueEnum { get; set; }

    public string NameLocalizedStringKey { get; set; }

    /// <summary>
    /// Because of cascade read, a recursive read of a parameter also loads every report value
    /// recorded for it.
    /// </summary>
    [OneToMany(CascadeOperations = CascadeOperation.CascadeRead)]
    public List<ServiceReportParameter> ServiceReportParameters { get; set; }

    public bool IsSeparator { get; set; }
}
