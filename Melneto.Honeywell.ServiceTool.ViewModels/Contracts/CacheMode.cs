/*
 * Two-value switch, Enabled or Disabled, read through INavigationCache.NavigationCacheMode.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Contracts
{
    public enum CacheMode
    {
        Enabled,
        Disabled
    }
}
