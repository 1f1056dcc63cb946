/*
 * Log of one operation run during a service report, with a creation time, a finished flag, extra
 * info and the section logs it contains. Recursive reads load the Operation and the section logs,
 * but not the parent report.
 */
using System;
using System.Collections.Generic;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users
{
    public class OperationLog : UserBaseEntity
    {
        public DateTime CreatedAt { get; set; }

        public bool Finished { get; set; }

        public string AdditionalInfo { get; set; }

        #region Foreign Keys

        [ForeignKey(typeof(Operation))]
        public int OperationId { get; set; }

        /// <summary>
        /// This is the key to ServiceReport under the name ServiceId; ServiceReport.OperationLogs
        /// matches its children on this column.
        /// </summary>
        [ForeignKey(typeof(ServiceReport))]
        public int ServiceId { get; set; }

        #endregion

        #region Relationships

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead)]
        public Operation Operation { get; set; }

        [ManyToOne]
        public ServiceReport ServiceReport { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead)]
        public List<SectionLog> SectionLogs { get; set; }

        #endregion
    }
}
