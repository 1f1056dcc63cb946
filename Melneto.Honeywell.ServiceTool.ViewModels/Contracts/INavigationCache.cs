/*
 * Reports whether navigation caching applies, as a read-only CacheMode value.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Contracts
{
  public interface INavigationCache
  {
    CacheMode NavigationCacheMode { get; }
  }
}
