/*
 * Home screen button definition with a sequence, localized title and subtitle keys, and an action
 * string.
 */
using System;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class HomescreenButton : ProductBaseEntity
{
    public int Sequence { get; set; }
    public string TitleLocalizedKey { get; set; }
    public string SubtitleLocalizedKey { get; set; }
    public string Action { get; set; }
}
