/*
 * Declares an enumeration by id whose choices each pair a localized string key for the name with a
 * numeric value.
 */
using System.Collections.Generic;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.CustomerDatabase
{
    public class CDParameterValueEnum
    {
        public int Id { get; set; }

        public IList<CDParameterValueEnumChoice> Choices { get; set; }
    }

    public class CDParameterValueEnumChoice
    {
        public string NameLocalizedStringKey { get; set; }

        public double Value { get; set; }
    }
}
