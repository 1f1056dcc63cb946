/*
 * Stores a numeric password value and a level, tied to a parameter by ParameterId.
 */
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products
{
    public class Password : ProductBaseEntity
    {
        public int Level { get; set; }

        [ForeignKey(typeof(Parameter))]
        public int ParameterId { get; set; }

        public double PasswordValue { get; set; }
    }
}
