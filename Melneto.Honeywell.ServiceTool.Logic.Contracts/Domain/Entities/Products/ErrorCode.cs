/*
 * Error code definition holding the stored code, the displayed code, localized name and
 * description keys, and a reset flag.
 */
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class ErrorCode : ProductBaseEntity
{
    public string Code { get; set; }
    public string DisplayedCode { get; set; }
    public string ErrorNameLocalizedKey { get; set; }
    public string DescriptionLocalizedKey { get; set; }
    public bool IsResetAvailable { get; set; }

    /// <summary>
    /// Nullable, with no ForeignKey attribute.
    /// </summary>
    public int? ManualId { get; set; }
}
