/*
 * Declares lookups keyed by a nullable password id, returning its parameter entity, its level and
 * its numeric value.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Stores
{
    public interface IPasswordsStore
    {
        Parameter GetPasswordParameter(int? passwordId);
        int GetPasswordLevel(int? passwordId);
        double GetPasswordValue(int? passwordId);
    }
}
