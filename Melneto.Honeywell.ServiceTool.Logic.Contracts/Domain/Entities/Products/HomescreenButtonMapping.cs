/*
 * Row placing a home screen button in a configuration. The cascade-read setting lets a recursive
 * read load the referenced button.
 */
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class HomescreenButtonMapping : ProductBaseEntity
{
    public int ConfigurationId { get; set; }

    [ForeignKey(typeof(HomescreenButton))]
    public int HomescreenButtonId { get; set; }

    [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead)]
    public HomescreenButton HomescreenButton { get; set; }
}
