/*
 * Step of an operation, arranged in a tree. Each section can have a parent and children, carries
 * its order, type and data, and owns action links that carry their own order.
 */
using System;
using System.Collections.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class Section : ProductBaseEntity
{
    public int Order { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }

    public string TitleLocalizedStringKey { get; set; }

    public bool RequiresEndDevice { get; set; }

    /// <summary>
    /// Not stored. It parses Type ignoring case and falls back to Default for null or unmatched
    /// text.
    /// </summary>
    [Ignore]
    public SectionType SectionType
        => Enum.TryParse(
            Type,
            true,
            out SectionType n
        )
            ? n
            : SectionType.Default;
    public string Data { get; set; }
    public bool HasComboxConnectivityStatus { get; set; }

    /// <summary>
    /// Null means the section has no parent section.
    /// </summary>
    [ForeignKey(typeof(Section))]
    public int? ParentSectionId { get; set; }

    [ManyToOne]
    public Section ParentSection { get; set; }

    /// <summary>
    /// Cascade read applies at every level, so a recursive read loads the whole subtree below a
    /// section.
    /// </summary>
    [OneToMany(CascadeOperations = CascadeOperation.CascadeRead)]
    public List<Section> ChildrenSections { get; set; }

    [ForeignKey(typeof(Operation))]
    public int OperationId { get; set; }

    [ManyToOne]
    public Operation Operation { get; set; }

    [OneToMany(CascadeOperations = CascadeOperation.CascadeRead)]
    public List<SectionActionMap> SectionActionMaps { get; set; }

    /// <summary>
    /// New objects start as true, and loaded rows take the stored column value.
    /// </summary>
    public bool Editable { get; set; } = true;
}
