/*
 * Flat list row for one service report operation, holding its ids, its finished flag, its name
 * keys and its operation type as raw text.
 */
using System;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.DBO
{
    public class ServiceReportListDBO
    {
        public int ServiceId { get; set; }
        public int OperationId { get; set; }
        public int OperationLogId { get; set; }
        public bool OperationFinished { get; set; }
        public string OperationName { get; set; }
        public string OperationLocalizationKey { get; set; }
        public string OperationTypeRawValue { get; set; }
        /// <summary>
        /// Parsed again on every read and never cached. The match ignores case, and null or
        /// unmatched text gives OperationType.Default instead of throwing.
        /// </summary>
        public OperationType OperationType
        {
            get
            {
                return Enum.TryParse(
                    OperationTypeRawValue,
                    true,
                    out OperationType n
                )
                    ? n
                    : OperationType.Default;
            }
        }
    }
}
