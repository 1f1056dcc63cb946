/*
 * Lets callers pass entities as separate arguments; the params array is handed on as the sequence
 * to the repository's range methods.
 */
using Melneto.Xamarin.Infrastructure.Database.Contracts;

namespace Melneto.Xamarin.Infrastructure;

public static class RepositoryExtensions
{
    public static void InsertRange<T>(this IRepository<T> repository, params T[] entities) => repository.InsertRange(entities);
    public static void UpdateRange<T>(this IRepository<T> repository, params T[] entities) => repository.UpdateRange(entities);
}
