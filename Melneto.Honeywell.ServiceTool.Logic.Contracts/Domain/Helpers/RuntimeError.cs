/*
 * Pairs an ErrorCode with a TimeSpan duration for that error.
 */
using System;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Helpers
{
    public class RuntimeError
    {
        public ErrorCode Error { get; set; }
        public TimeSpan Duration { get; set; }
    }
}
