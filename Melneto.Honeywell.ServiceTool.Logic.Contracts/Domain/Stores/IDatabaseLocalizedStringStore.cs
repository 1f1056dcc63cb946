/*
 * Declares localized string lookup by key for a language given explicitly.
 */
namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Stores
{
    public interface IDatabaseLocalizedStringStore
    {
        string GetLocalizedString(string key, string language);
    }
}
