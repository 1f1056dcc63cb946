/*
 * One service visit on a boiler, with creation and finish times, a finished flag, a name and the
 * IsComminsion flag. Recursive reads load its operation logs and report parameters but not the
 * boiler.
 */
using System;
using System.Collections.Generic;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users
{
    public class ServiceReport : UserBaseEntity
    {
        public DateTime CreatedAt { get; set; }

        public DateTime FinishedAt { get; set; }

        public bool Finished { get; set; }

        public string ReportName { get; set; }

        public bool IsComminsion { get; set; }

        #region Foreign Keys

        [ForeignKey(typeof(Boiler))]
        public int BoilerId { get; set; }

        #endregion

        #region Relationships

        [ManyToOne]
        public Boiler Boiler { get; set; }

        /// <summary>
        /// Filled through OperationLog.ServiceId, the key on the child side.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead)]
        public List<OperationLog> OperationLogs { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead)]
        public List<ServiceReportParameter> ServiceReportParameters { get; set; }

        #endregion

    }
}
