/*
 * Describes one boiler with its name, serial number, type, a one-to-one detail record and its
 * service reports. Recursive reads follow the type and the reports but not the detail, whose
 * relationship has no cascade.
 */
using System.Collections.Generic;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using SQLiteNetExtensions.Attributes;
using SQLiteNetExtensions.Extensions;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users
{
    public class Boiler : UserBaseEntity
    {
        public string Name { get; set; }

        public string SerialNumber { get; set; }

        #region Foreign Keys

        [ForeignKey(typeof(BoilerType))]
        public int BoilerTypeId { get; set; }

        /// <summary>
        /// The key to the detail lives on this side, and BoilerDetail.Boiler resolves back through
        /// it.
        /// </summary>
        [ForeignKey(typeof(BoilerDetail))]
        public int BoilerDetailId { get; set; }

        #endregion

        #region Relationships

        [OneToOne]
        public BoilerDetail BoilerDetail { get; set; }

        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead)]
        public BoilerType BoilerType { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead)]
        public List<ServiceReport> ServiceReports { get; set; }

        #endregion

        /// <summary>
        /// Plain column with no ForeignKey attribute, so no relationship is resolved for it.
        /// </summary>
        public int DefaultParameterSetId { get; set; }
    }
}
