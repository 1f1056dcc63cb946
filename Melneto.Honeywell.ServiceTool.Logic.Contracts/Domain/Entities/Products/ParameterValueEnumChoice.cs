/*
 * One numeric Value with a localized name key, belonging to a ParameterValueEnum through its
 * foreign key. Its id is generated by SQLite on insert.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products
{
    public class ParameterValueEnumChoice : ProductBaseEntity
    {
        [PrimaryKey, AutoIncrement]
        public override int Id { get; set; }

        [ForeignKey(typeof(ParameterValueEnum))]
        public int ParameterValueEnumId { get; set; }
        [ManyToOne]
        public ParameterValueEnum ParameterValueEnum { get; set; }

        public string NameLocalizedStringKey { get; set; }

        public double Value { get; set; }
    }
}
