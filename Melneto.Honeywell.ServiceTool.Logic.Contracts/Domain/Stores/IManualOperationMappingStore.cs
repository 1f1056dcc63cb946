/*
 * Declares lookup of a manual id for an operation type and a boiler type, and the nullable result
 * lets a pair map to no manual.
 */
namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Stores
{
    public interface IManualOperationMappingStore
    {
        int? GetManualId(int operationTypeId, int boilerTypeId);
    }
}
