/*
 * Declares initialization of the data archive and database, with progress reported through
 * InitProcessChanged, and version queries for deciding when initial data needs updating.
 */
using System;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services
{
    public interface IInitializeDataService
    {
        event EventHandler<InitializeDataEventArgs> InitProcessChanged;

        Task InitializeDataArchive();

        Task DecryptAndInitializeDatabase(int configurationSelected);

        int GetInitialDataVersion();

        void UpdateDbVersion();

        bool IsUpdateInitialDataNeeded();

        string GetPublicKey();
    }
}
