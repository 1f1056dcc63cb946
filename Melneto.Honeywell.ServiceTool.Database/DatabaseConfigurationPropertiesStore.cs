/*
 * Reads database configuration property records through the context inherited from StoreBase,
 * returning either every record or the single record for one configuration id.
 */
using Melneto.Honeywell.ServiceTool.Database.Storage.Contracts;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Stores;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using System.Collections.Generic;
using System.Linq;
using Melneto.Xamarin.Infrastructure.Domain;

namespace Melneto.Honeywell.ServiceTool.Database
{
    public class DatabaseConfigurationPropertiesStore : StoreBase<IServiceToolDbContext>, IDatabaseConfigurationPropertiesStore
    {
        public IList<DatabaseConfigurationProperties> GetAll()
        {
            return Context.DatabaseConfigurationProperties.Query().ToList();
        }

        public DatabaseConfigurationProperties GetDatabaseConfigurationProperties(int configurationId)
        {
            // Matches are listed first; SingleOrDefault then yields null when none match and
            // throws when two or more share the id.
            return Context.DatabaseConfigurationProperties.Query().Where(x => x.ConfigurationId == configurationId).ToList().SingleOrDefault();
        }
    }
}
