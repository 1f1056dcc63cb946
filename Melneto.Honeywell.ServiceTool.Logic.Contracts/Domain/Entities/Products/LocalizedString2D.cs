/*
 * Translated text row keyed by key, dependent object type and id, with no Language column.
 */
using System;
using SQLite;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class LocalizedString2D : IEntity
{
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }
    /// <summary>
    /// The unique index spans three columns, so each combination holds one value whatever the
    /// language. Null object ids still count as distinct.
    /// </summary>
    [Indexed(Name = "UQ_LocalizedString2D", Order = 1, Unique = true)]
    public string Key { get; set; }
    [Indexed(Name = "UQ_LocalizedString2D", Order = 2, Unique = true)]
    public string DependentObjectTypeRaw { get; set; }
    [Indexed(Name = "UQ_LocalizedString2D", Order = 3, Unique = true)]
    public int? DependentObjectId { get; set; }
    public string Value { get; set; }

    [Ignore]
    public DependentObjectTypes DependentObjectType
    {
        get
        {
            return Enum.TryParse(DependentObjectTypeRaw, true, out DependentObjectTypes n) ? n : DependentObjectTypes.Undefined;
        }
    }
}
