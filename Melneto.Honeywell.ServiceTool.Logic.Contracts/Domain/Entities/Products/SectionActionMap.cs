/*
 * Link row placing an action in a section with an Order value. SQLite generates its id, and
 * Section.SectionActionMaps collects these rows by SectionId.
 */
using System;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class SectionActionMap : ProductBaseEntity
{
    [PrimaryKey, AutoIncrement]
    public override int Id { get; set; }

    [ForeignKey(typeof(Section))]
    public int SectionId { get; set; }

    [ForeignKey(typeof(Action))]
    public int ActionId { get; set; }

    [OneToOne]
    public Action Action { get; set; }

    public int Order { get; set; }
}
