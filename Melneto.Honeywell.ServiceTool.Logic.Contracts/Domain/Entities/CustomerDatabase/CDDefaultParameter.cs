/*
 * Declares a product entity that gives one default value for a parameter id across the listed
 * default parameter set ids.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Newtonsoft.Json;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.CustomerDatabase
{
    public class CDDefaultParameter : ProductBaseEntity
    {
        public int ParameterId { get; set; }

        public int[] DefaultParameterSetIds { get; set; }

        /// <summary>
        /// Json.NET reads and writes this property under the name DefaultValue, so JSON input must
        /// use that key rather than Value.
        /// </summary>
        [JsonProperty(PropertyName = "DefaultValue")]
        public double Value { get; set; }
    }
}
