/*
 * Display data for one runtime error: its source recipe, raw and displayed codes, name,
 * description, whether a reset is offered, how long it lasted, and an optional manual id.
 */
using System;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Objects
{
    public class RuntimeErrorInfo
    {
        public ComRecipe ErrorRecipe { get; set; }
        public string Code { get; set; }
        public string DisplayedCode { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsResetAvailable { get; set; }
        public TimeSpan Duration { get; set; }

        public int? ManualId { get; set; }
    }
}
