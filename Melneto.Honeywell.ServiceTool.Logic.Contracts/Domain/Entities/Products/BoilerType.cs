/*
 * Boiler model with a localized name key, combustion text and a blocked flag. Foreign keys tie it
 * to its brand, manual and manual file.
 */
using System.Collections.Generic;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class BoilerType : ProductBaseEntity
{
    public string Name { get; set; }
    public string NameLocalizedKey { get; set; }

    public string Combustion { get; set; }

    public bool IsBlocked { get; set; }

    [ForeignKey(typeof(Manual))]
    public int ManualId { get; set; }

    [ForeignKey(typeof(ManualFile))]
    public int ManualFileId { get; set; }

    [ForeignKey(typeof(BoilerBrand))]
    public int BoilerBrandId { get; set; }

    /// <summary>
    /// This property and BoilerBrand.BoilerTypes both cascade reads, so a recursive read from
    /// either side reaches the other.
    /// </summary>
    [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead)]
    public BoilerBrand BoilerBrand { get; set; }

    [OneToMany(CascadeOperations = CascadeOperation.CascadeRead)]
    public List<ParameterBoilerTypeMap> ParameterMaps { get; set; }

    /// <summary>
    /// Unlike the ids above, this one has no ForeignKey attribute, so no relationship is resolved
    /// from it.
    /// </summary>
    public int DefaultParameterSetId { get; set;}
}
