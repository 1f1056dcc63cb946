/*
 * Declares localized string lookup by key alone, with no language argument.
 */
namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services
{
    public interface IDatabaseLocalizedStringService
    {
        string GetLocalizedString(string key);
    }
}
