/*
 * Holds the site and client details of a boiler: addresses, tax identifiers, contact data, and two
 * country references, one for the client address and one for the phone prefix.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users
{
    public class BoilerDetail : UserBaseEntity
    {
        public string BoilerAddress { get; set; }

        public string BoilerCity { get; set; }

        public string BoilerNote { get; set; }

        public string ClientBusinessId { get; set; }

        public string ClientVatNumber { get; set; }

        public string ClientName { get; set; }

        public string ClientAddress { get; set; }

        public string ClientCity { get; set; }

        #region Foreign Keys

        [ForeignKey(typeof(CountryCode))]
        public int ClientAddressCountryId { get; set; }

        public string ClientPostCode { get; set; }

        [ForeignKey(typeof(CountryCode))]
        public int ClientPhoneCountryCodeId { get; set; }

        public string ClientPhoneNumber { get; set; }

        public string ClientEmail { get; set; }

        #endregion

        #region Relationships

        /// <summary>
        /// Both country keys point at CountryCode, so each ManyToOne names its key property; with
        /// two keys of one type, matching by type alone could not tell them apart.
        /// </summary>
        [ManyToOne("ClientAddressCountryId", CascadeOperations = CascadeOperation.CascadeRead)]
        public CountryCode ClientAddressCountry { get; set; }

        [ManyToOne("ClientPhoneCountryCodeId", CascadeOperations = CascadeOperation.CascadeRead)]
        public CountryCode ClientPhoneCountry { get; set; }

        /// <summary>
        /// This is the back side of Boiler.BoilerDetailId, because this table holds no boiler key.
        /// </summary>
        [OneToOne]
        public Boiler Boiler { get; set; }

        #endregion
    }
}
