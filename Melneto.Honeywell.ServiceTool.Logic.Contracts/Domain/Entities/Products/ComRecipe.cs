/*
 * Stored recipe keyed by a string instead of an integer id. Parameter.ComRecipeKey points at it,
 * and the nullable PasswordId points at a Parameter.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class ComRecipe : IEntity
{
    [PrimaryKey]
    public string Key { get; set; }
    public string RcpId { get; set; }
    public string Snifit { get; set; }
    public double? ValueOffset { get; set; }

    [ForeignKey(typeof(Parameter))]
    public int? PasswordId { get; set; }

    public string JsonData { get; set; }
}
