/*
 * Titled page of a manual that holds its paragraphs.
 */
using System.Collections.Generic;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class ManualPage : ProductBaseEntity
{
    /// <summary>
    /// Stored as text, so sorting by it is lexical: "10" comes before "2".
    /// </summary>
    public string Order { get; set; }
    public string Title { get; set; }

    [ForeignKey(typeof(Manual))]
    public int ManualId { get; set; }
    [ManyToOne]
    public Manual Manual { get; set; }

    [OneToMany]
    public ICollection<Paragraph> Paragraphs { get; set; }
}
