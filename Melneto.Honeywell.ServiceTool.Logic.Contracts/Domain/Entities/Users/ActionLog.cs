/*
 * Records one action performed inside a section log, with a nullable success flag and free-form
 * data. Recursive reads load its Action and Comment, but not its parent SectionLog.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users
{
    public class ActionLog : UserBaseEntity
    {
        /// <summary>
        /// Nullable, so an unset outcome stays distinct from false.
        /// </summary>
        public bool? IsSuccess { get; set; }

        public string Data { get; set; }

        #region Foreign Keys

        [ForeignKey(typeof(SectionLog))]
        public int SectionLogId { get; set; }

        [ForeignKey(typeof(Action))]
        public int ActionId { get; set; }

        #endregion

        #region Relationships

        [ManyToOne]
        public SectionLog SectionLog { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead)]
        public Action Action { get; set; }

        /// <summary>
        /// There is no key here; the link is Comment.ActionLogId on the comment side.
        /// </summary>
        [OneToOne(CascadeOperations = CascadeOperation.CascadeRead)]
        public Comment Comment { get; set; }

        #endregion
    }
}
