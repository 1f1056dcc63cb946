/*
 * Typed content block on a manual page. Order is text, so sorting by it compares characters, not
 * numbers.
 */
using System;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class Paragraph : ProductBaseEntity
{
    public string Order { get; set; }
    public string Type { get; set; }
    public string Content { get; set; }

    [ForeignKey(typeof(ManualPage))]
    public int ManualPageId { get; set; }

    [ManyToOne]
    public ManualPage ManualPage { get; set; }
}
