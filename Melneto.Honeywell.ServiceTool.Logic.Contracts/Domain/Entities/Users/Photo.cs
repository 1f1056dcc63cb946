/*
 * Stored photo record with a path, name, size and description, linked to one comment. It derives
 * from BaseEntity directly instead of UserBaseEntity.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users
{
    public class Photo : BaseEntity
    {
        public string Path { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Computed, not stored as a column: a Name of "img" gives "img_thumbnail".
        /// </summary>
        [Ignore]
        public string ThumbnailName => $"{Name}_thumbnail";

        public double Size { get; set; }

        public string Description { get; set; }

        #region Foreign Keys

        [ForeignKey(typeof(Comment))]
        public int CommentId { get; set; }

        #endregion

        #region Relationships

        [ManyToOne]
        public Comment Comment { get; set; }

        #endregion
    }
}
