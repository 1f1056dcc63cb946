/*
 * A text comment that can belong to an action log or a document log, and owns a list of photos
 * that recursive reads load.
 */
using System.Collections.Generic;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users
{
    public class Comment : UserBaseEntity
    {
        public string Text { get; set; }

        #region Foreign Keys

        /// <summary>
        /// Nullable keys, so a null leaves that parent unlinked.
        /// </summary>
        [ForeignKey(typeof(ActionLog))]
        public int? ActionLogId { get; set; }

        [ForeignKey(typeof(DocumentLog))]
        public int? DocumentLogId { get; set; }

        #endregion

        #region Relationships

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead)]
        public List<Photo> Photos { get; set; }

        #endregion
    }
}
