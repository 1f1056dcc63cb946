/*
 * Declares bulk access to the user's own data. It reads every boiler, detail, configuration,
 * report, each kind of log, photos and selected parameters one set at a time, and works on the
 * whole UserData aggregate.
 */
using System.Collections.Generic;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Stores
{
    public interface IUserDataStore
    {
        ICollection<Boiler> GetAllBoilers();

        ICollection<BoilerDetail> GetAllBoilerDetails();

        ICollection<Configuration> GetAllConfigurations();

        ICollection<ServiceReport> GetAllServiceReports();

        ICollection<OperationLog> GetAllOperationLogs();

        ICollection<SectionLog> GetAllSectionLogs();

        ICollection<ActionLog> GetAllActionLogs();

        ICollection<Comment> GetAllComments();

        ICollection<Photo> GetAllPhotos();

        ICollection<ServiceReportParameter> GetAllServiceReportParameters();

        ICollection<DataLoggingSelectedParameter> GetAllDataLoggingSelectedParameters();

        ICollection<GraphSelectedParameter> GetAllGraphSelectedParameters();

        /// <summary>
        /// Returns the whole UserData aggregate, and PerformImportChecks returns a bool for such an
        /// aggregate that can be evaluated before RestoreUserData is called.
        /// </summary>
        UserData GetUserData();

        /// <summary>
        /// config defaults to null, so a restore call can leave out configurations.
        /// </summary>
        void RestoreUserData(UserData userData, ICollection<Configuration> config = null);

        void DeleteUserData();

        bool PerformImportChecks(UserData userData);
    }
}
