/*
 * Declares reading of database configuration property records, either all of them or one selected
 * by configuration id.
 */
using System.Collections.Generic;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Stores
{
    public interface IDatabaseConfigurationPropertiesStore
    {
        IList<DatabaseConfigurationProperties> GetAll();

        DatabaseConfigurationProperties GetDatabaseConfigurationProperties(int configurationId);
    }
}
