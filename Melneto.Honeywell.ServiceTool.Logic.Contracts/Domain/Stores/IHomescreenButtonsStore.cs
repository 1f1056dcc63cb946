/*
 * Declares retrieval of home screen buttons, either every button or only those for one
 * configuration id.
 */
using System.Collections.Generic;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Stores
{
    public interface IHomescreenButtonsStore
    {
        IList<HomescreenButton> GetAllButtons();

        IList<HomescreenButton> GetAllButtonsForConfiguration(int configurationId);
    }
}
