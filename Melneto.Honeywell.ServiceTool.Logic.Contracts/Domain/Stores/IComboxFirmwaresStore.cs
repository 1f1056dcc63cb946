/*
 * Declares retrieval of the latest Combox firmware entity without any selection argument.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Stores
{
    public interface IComboxFirmwaresStore
    {
        ComboxFirmware GetLatestComboxFirmware();
    }
}
