/*
 * Builds a store of the requested type bound to a given context.
 */
namespace Melneto.Xamarin.Infrastructure.Domain.Contracts;

public interface IStoreFactory<TDbContext>
{
    TStore CreateStore<TStore>(TDbContext dbContext)
        where TStore : class;
}
