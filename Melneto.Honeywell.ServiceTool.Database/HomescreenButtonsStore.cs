/*
 * Reads home-screen buttons from the inherited context, sorted by Sequence, either all of them or
 * only those a configuration reaches through its mapping records.
 */
using System.Collections.Generic;
using Melneto.Honeywell.ServiceTool.Database.Storage.Contracts;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Stores;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using System.Linq;
using Melneto.Xamarin.Infrastructure.Domain;

namespace Melneto.Honeywell.ServiceTool.Database
{
    public class HomescreenButtonsStore : StoreBase<IServiceToolDbContext>, IHomescreenButtonsStore
    {
        public IList<HomescreenButton> GetAllButtons()
        {
            return Context.HomescreenButtons.Query().OrderBy(x => x.Sequence).ToList();
        }

        public IList<HomescreenButton> GetAllButtonsForConfiguration(int configurationId)
        {
            var mappings = Context.HomescreenButtonMappings.Query().Where(x => x.ConfigurationId == configurationId).ToList();
            // Each mapping's HomescreenButton is loaded here because the next step reads it from
            // every mapping.
            Context.LoadChildren(mappings, x => x.HomescreenButton, false);
            // Duplicate mappings of one button are not collapsed, so that button appears once per
            // mapping.
            return mappings.Select(x => x.HomescreenButton).OrderBy(x => x.Sequence).ToList();
        }
    }
}
