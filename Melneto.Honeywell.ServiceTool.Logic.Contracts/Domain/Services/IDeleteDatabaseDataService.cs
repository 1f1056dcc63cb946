/*
 * Declares removal of the stored data that belongs to one boiler, selected by id.
 */
namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services
{
    public interface IDeleteDatabaseDataService
    {
        void DeleteBoilerData(int boilerId);
    }
}
