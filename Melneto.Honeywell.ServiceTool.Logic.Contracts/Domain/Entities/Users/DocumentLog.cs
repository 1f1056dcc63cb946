/*
 * Document entry of a section log, keyed by SectionLogId. Recursive reads load its comments, which
 * match through Comment.DocumentLogId.
 */
using System.Collections.Generic;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users
{
    public class DocumentLog : UserBaseEntity
    {
        #region Foreign Keys

        [ForeignKey(typeof(SectionLog))]
        public int SectionLogId { get; set; }

        #endregion

        #region Relationships

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead)]
        public List<Comment> Comments { get; set; }

        #endregion
    }
}
