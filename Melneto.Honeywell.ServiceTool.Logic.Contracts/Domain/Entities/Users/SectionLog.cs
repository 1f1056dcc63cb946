/*
 * Log of one section within an operation log, holding visited and success flags and free-form
 * data. It ties together the Section definition, its parent OperationLog, the action logs inside
 * it and an optional document log, and recursive reads follow all of them.
 */
using System.Collections.Generic;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users
{
    public class SectionLog : UserBaseEntity
    {
        public bool Visited { get; set; }

        public bool Successful { get; set; }

        public string Data { get; set; }

        #region Foreign Keys

        [ForeignKey(typeof(Section))]
        public int SectionId { get; set; }

        [ForeignKey(typeof(OperationLog))]
        public int OperationLogId { get; set; }

        #endregion

        #region Relationships

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead)]
        public Section Section { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead)]
        public OperationLog OperationLog { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead)]
        public List<ActionLog> ActionLogs { get; set; }

        /// <summary>
        /// One-to-one with the key on the other side, in DocumentLog.SectionLogId.
        /// </summary>
        [OneToOne(CascadeOperations = CascadeOperation.CascadeRead)]
        public DocumentLog DocumentLog { get; set; }

        #endregion

    }
}
