/*
 * Links a parameter selected for a graph to an operation log and an action. Only the OperationLog
 * relationship is read recursively, and it names its key property. Parameter and Action load only
 * when the children of this row are read directly.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users
{
    public class GraphSelectedParameter : UserBaseEntity
    {
        #region Foreign Keys

        [ForeignKey(typeof(Parameter))]
        public int ParameterId { get; set; }

        [ForeignKey(typeof(OperationLog))]
        public int OperationLogId { get; set; }

        [ForeignKey(typeof(Action))]
        public int ActionId { get; set; }

        #endregion

        #region Relationships

        [ManyToOne]
        public Parameter Parameter { get; set; }

        [ManyToOne("OperationLogId", CascadeOperations = CascadeOperation.CascadeRead)]
        public OperationLog OperationLog { get; set; }

        [ManyToOne]
        public Action Action { get; set; }

        #endregion
    }
}
