/*
 * Moves the per-user tables of the service-tool database in and out as one UserData snapshot. Each
 * GetAll method loads one whole table into a list, and GetUserData gathers thirteen of them into a
 * single object. RestoreUserData writes such a snapshot back table by table. DeleteUserData
 * truncates the same thirteen tables; both it and RestoreUserData run inside one RunInTransaction
 * call on the shared Context. PerformImportChecks compares a snapshot's foreign ids against the
 * reference tables, so a caller can tell whether the snapshot still fits a newly imported database
 * before restoring it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melneto.Honeywell.ServiceTool.Database.Storage.Contracts;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Stores;
using Melneto.Xamarin.Infrastructure.Domain;

namespace Melneto.Honeywell.ServiceTool.Database.Domain
{
    /// <summary>
    /// All reads and writes go through the Context inherited from StoreBase, and the class keeps no
    /// state of its own between calls.
    /// </summary>
    public class UserDataStore : StoreBase<IServiceToolDbContext>, IUserDataStore
    {
        /// <summary>
        /// Each GetAll method calls ToList, so the whole table is read at call time and returned as
        /// a list rather than as a live query.
        /// </summary>
        public ICollection<Boiler> GetAllBoilers()
        {
            return Context.Boilers.Query().ToList();
        }

        public ICollection<BoilerDetail> GetAllBoilerDetails()
        {
            return Context.BoilerDetails.Query().ToList();
        }

        public ICollection<Configuration> GetAllConfigurations()
        {
            return Context.Configurations.Query().ToList();
        }

        public ICollection<ServiceReport> GetAllServiceReports()
        {
            return Context.ServiceReports.Query().ToList();
        }

        public ICollection<OperationLog> GetAllOperationLogs()
        {
            return Context.OperationLogs.Query().ToList();
        }

        public ICollection<SectionLog> GetAllSectionLogs()
        {
            return Context.SectionLogs.Query().ToList();
        }

        public ICollection<ActionLog> GetAllActionLogs()
        {
            return Context.ActionLogs.Query().ToList();
        }

        public ICollection<Comment> GetAllComments()
        {
            return Context.Comments.Query().ToList();
        }

        public ICollection<Photo> GetAllPhotos()
        {
            return Context.Photos.Query().ToList();
        }

        public ICollection<ServiceReportParameter> GetAllServiceReportParameters()
        {
            return Context.ServiceReportParameters.Query().ToList();
        }

        public ICollection<ServiceReportBoilerHistoryParameter> GetAllServiceReportBoilerHistoryParameters()
        {
            return Context.ServiceReportBoilerHistoryParameters.Query().ToList();
        }

        public ICollection<ServiceReportSimpleError> GetAllServiceReportSimpleErrors()
        {
            return Context.ServiceReportSimpleErrors.Query().ToList();
        }

        public ICollection<DataLoggingSelectedParameter> GetAllDataLoggingSelectedParameters()
        {
            return Context.DataLoggingSelectedParameters.Query().ToList();
        }

        public ICollection<GraphSelectedParameter> GetAllGraphSelectedParameters()
        {
            return Context.GraphSelectedParameters.Query().ToList();
        }

        public UserData GetUserData()
        {
            // The tables are read one after another, each with its own query. The property names
            // match the tables that RestoreUserData writes and DeleteUserData truncates.
            return new UserData(){
                Boilers = GetAllBoilers(),
                BoilerDetails = GetAllBoilerDetails(),
                Configurations = GetAllConfigurations(),
                ServiceReports = GetAllServiceReports(),
                OperationLogs = GetAllOperationLogs(),
                SectionLogs = GetAllSectionLogs(),
                ActionLogs = GetAllActionLogs(),
                Comments = GetAllComments(),
                Photos = GetAllPhotos(),
                ServiceReportParameters = GetAllServiceReportParameters(),
                ServiceReportBoilerHistoryParameters = GetAllServiceReportBoilerHistoryParameters(),
                ServiceReportSimpleErrors = GetAllServiceReportSimpleErrors(),
                DataLoggingSelectedParameter = GetAllDataLoggingSelectedParameters()
            };
        }

        /// <summary>
        /// When config is given, it replaces userData.Configurations. Every other table always
        /// comes from userData.
        /// </summary>
        public void RestoreUserData(UserData userData, ICollection<Configuration> config = null)
        {
            // All thirteen InsertOrReplaceAll writes are grouped inside a single RunInTransaction
            // call on Context.
            Context.RunInTransaction(() =>
            {
                Context.Boilers.InsertOrReplaceAll(userData.Boilers);
                Context.BoilerDetails.InsertOrReplaceAll(userData.BoilerDetails);
                // For example, a caller can pass the configurations currently in the database.
                // This restores the backed-up boilers and reports while keeping the present
                // configuration rows.
                if (config == null)
                {
                    Context.Configurations.InsertOrReplaceAll(userData.Configurations);
                }
                else
                {
                    Context.Configurations.InsertOrReplaceAll(config);
                }
                
                Context.ServiceReports.InsertOrReplaceAll(userData.ServiceReports);
                Context.OperationLogs.InsertOrReplaceAll(userData.OperationLogs);
                Context.SectionLogs.InsertOrReplaceAll(userData.SectionLogs);
                Context.ActionLogs.InsertOrReplaceAll(userData.ActionLogs);
                Context.Comments.InsertOrReplaceAll(userData.Comments);
                Context.Photos.InsertOrReplaceAll(userData.Photos);
                Context.ServiceReportParameters.InsertOrReplaceAll(userData.ServiceReportParameters);
                Context.ServiceReportBoilerHistoryParameters.InsertOrReplaceAll(userData.ServiceReportBoilerHistoryParameters);
                Context.ServiceReportSimpleErrors.InsertOrReplaceAll(userData.ServiceReportSimpleErrors);
                Context.DataLoggingSelectedParameters.InsertOrReplaceAll(userData.DataLoggingSelectedParameter);
            });
        }

        /// <summary>
        /// Empties the same thirteen tables that GetUserData reads. Reference tables such as
        /// BoilerTypes, Parameters and Sections are not truncated here.
        /// </summary>
        public void DeleteUserData()
        {
            Context.RunInTransaction(() =>
            {
                Context.Boilers.Truncate();
                Context.BoilerDetails.Truncate();
                Context.Configurations.Truncate();
                Context.ServiceReports.Truncate();
                Context.OperationLogs.Truncate();
                Context.SectionLogs.Truncate();
                Context.ActionLogs.Truncate();
                Context.Comments.Truncate();
                Context.Photos.Truncate();
                Context.ServiceReportParameters.Truncate();
                Context.ServiceReportBoilerHistoryParameters.Truncate();
                Context.ServiceReportSimpleErrors.Truncate();
                Context.DataLoggingSelectedParameters.Truncate();
            });
        }

        /// <summary>
        /// Performs consistency checks after import.
        /// It's done because some IDs might change after a new import (different database versions)
        /// so any current IDs of other entities that currently exist in the DB may not exist after a new import.
        /// E.g. if a user has a loaded a Boiler of type '1', then a new import is performed but in the new database
        /// Boilers of type '1' don't exist - we have to restore a backup then.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the checks were successful.
        /// </returns>
        public bool PerformImportChecks(UserData userData)
        {
            // The result starts as true and is only ever set to false, so one failing check is
            // enough. Later checks still run but cannot set it back to true.
            var result = true;
            // Only reads happen here; the transaction groups the four reference-table queries. If
            // any checked collection in userData is null, Select throws ArgumentNullException.
            Context.RunInTransaction(() =>
            {
                //Boilers
                var boilerTypeIds = userData.Boilers.Select(x => x.BoilerTypeId);
                // The reference table is loaded in full by ToList. The Select over it is lazy, so
                // each Contains call below walks the projected ids again.
                var dbBoilerTypes = Context.BoilerTypes.Query().ToList().Select(x => x.Id);
                // All returns true for an empty sequence, so a snapshot with no boilers passes.
                // For example, boiler type ids {1} checked against database ids {2, 3} fail, and
                // result becomes false.
                if (!boilerTypeIds.All(x => dbBoilerTypes.Contains(x)))
                {
                    result = false;
                }
                //Service report parameters
                var parameterIds = userData.ServiceReportParameters.Select(x => x.ParameterId);
                // Each service report parameter must name a parameter id that exists in the
                // Parameters table.
                var dbParameters = Context.Parameters.Query().ToList().Select(x => x.Id);
                if (!parameterIds.All(x => dbParameters.Contains(x)))
                {
                    result = false;
                }
                //Data logging info
                var dataLoggingParametesIds = userData.DataLoggingSelectedParameter.Select(x => x.ParameterId);
                // Data logging selections are checked against the same Parameters table, which is
                // queried again here.
                var dbDataLoggingParameters = Context.Parameters.Query().ToList().Select(x => x.Id);
                if (!dataLoggingParametesIds.All(x => dbDataLoggingParameters.Contains(x)))
                {
                    result = false;
                }
                //Service report
                var sectionLogIds = userData.SectionLogs.Select(x => x.SectionId);
                // Each section log must point to a section id that exists in the Sections table of
                // the current database.
                var dbSections = Context.Sections.Query().ToList().Select(x => x.Id);
                if (!sectionLogIds.All(x => dbSections.Contains(x)))
                {
                    result = false;
                }


            });
            return result;
        }
    }
}
