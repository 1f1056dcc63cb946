/*
 * Translated text row, looked up by key, dependent object and language.
 */
using System;
using SQLite;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class LocalizedString : IEntity
{
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }
    /// <summary>
    /// These four columns form one unique index, which allows one value per combination. SQLite
    /// treats NULLs as distinct, so rows with a null DependentObjectId never collide with each
    /// other.
    /// </summary>
    [Indexed(Name = "UQ_KeyLanguage", Order = 1, Unique = true)]
    public string Key { get; set; }
    [Indexed(Name = "UQ_KeyLanguage", Order = 2, Unique = true)]
    public string DependentObjectTypeRaw { get; set; }
    [Indexed(Name = "UQ_KeyLanguage", Order = 3, Unique = true)]
    public int? DependentObjectId { get; set; }
    [Indexed(Name = "UQ_KeyLanguage", Order = 4, Unique = true)]
    public string Language { get; set; }
    public string Value { get; set; }


    /// <summary>
    /// Not stored. It parses the raw text ignoring case and gives Undefined for null or unmatched
    /// text.
    /// </summary>
    [Ignore]
    public DependentObjectTypes DependentObjectType
    {
        get
        {
            return Enum.TryParse(DependentObjectTypeRaw, true, out DependentObjectTypes n) ? n : DependentObjectTypes.Undefined;
        }
    }
}
