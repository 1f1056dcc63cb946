/*
 * Operation definition with a name, a localized key and type text. Its sections load with it on
 * recursive reads.
 */
using System;
using System.Collections.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class Operation : ProductBaseEntity
{
    public string Name { get; set; }
    public string Type { get; set; }
    public string LocalizedStringKey { get; set; }
    /// <summary>
    /// Computed and not stored. It is a case-insensitive parse of Type that gives Default when Type
    /// is null or unmatched.
    /// </summary>
    [Ignore]
    public OperationType OperationType =>
        Enum.TryParse(Type, true, out OperationType n)
            ? n
            : OperationType.Default;

    [OneToMany(CascadeOperations = CascadeOperation.CascadeRead)]
    public List<Section> Sections { get; set; }
}
