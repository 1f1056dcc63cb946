/*
 * Base for a storage that owns one context and creates stores through a factory, each store bound
 * to that context; disposing the storage disposes the context.
 */
using Melneto.Xamarin.Infrastructure.Domain.Contracts;

namespace Melneto.Xamarin.Infrastructure.Domain;

public abstract class DomainStorageBase<TDbContext> : IDisposable
    where TDbContext : IDisposable
{
    protected readonly TDbContext _dbContext;
    private readonly IStoreFactory<TDbContext> _storeFactory;

    public DomainStorageBase(TDbContext dbContext, IStoreFactory<TDbContext> storeFactory)
    {
        this._dbContext = dbContext;
        this._storeFactory = storeFactory;
    }

    protected T CreateStore<T>()
        where T : class
    {
        return this._storeFactory.CreateStore<T>(_dbContext);
    }

    /// <summary>
    /// Explicit implementation, so Dispose is reached through IDisposable; subclasses override
    /// Dispose(bool) to release more.
    /// </summary>
    void IDisposable.Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            this._dbContext?.Dispose();
        }
    }
}
