/*
 * Generic repository that turns each IRepository call into a call on one ISqlConnection, passing
 * TEntity as the type argument where the connection needs it. It keeps no state besides that
 * connection, so transactions and disposal belong to the caller.
 */
using Melneto.Xamarin.Infrastructure.Database.Contracts;
using System.Linq.Expressions;

namespace Melneto.Xamarin.Infrastructure.Database;

public class SqlRepository<TEntity> : IRepository<TEntity>
    where TEntity : class, new()
{
    private readonly ISqlConnection _connection;

    public SqlRepository(ISqlConnection connection)
    {
        this._connection = connection;
    }

    public IEnumerable<TEntity> Query(string queryText, params object[] args)
    {
        return this._connection.Query<TEntity>(queryText, args);
    }

    public void Delete(TEntity entity)
    {
        this._connection.Delete(entity);
    }

    public void Delete(object primaryKey)
    {
        this._connection.Delete<TEntity>(primaryKey);
    }

    /// <summary>
    /// Issues one delete per key, in sequence; an empty sequence does nothing.
    /// </summary>
    public void DeleteAll(IEnumerable<object> primaryKeys)
    {
        foreach (var key in primaryKeys)
        {
            this._connection.Delete<TEntity>(key);
        }
    }

    /// <summary>
    /// Deletes entity by entity, because the connection has no bulk delete as it has for inserts
    /// and updates.
    /// </summary>
    public void DeleteAll(IEnumerable<TEntity> entities)
    {
        foreach (var entity in entities)
        {
            this._connection.Delete(entity);
        }
    }

    public TEntity GetOne(object primaryKey)
    {
        return this._connection.Find<TEntity>(primaryKey);
    }

    public TEntity GetOne(Expression<Func<TEntity, bool>> predicate)
    {
        return this._connection.Find<TEntity>(predicate);
    }

    /// <summary>
    /// Returns the connection's table queryable; the caller chains filters and ordering on it.
    /// </summary>
    public ISimpleQueryable<TEntity> Query()
    {
        return this._connection.Table<TEntity>();
    }

    public void Insert(TEntity entity)
    {
        this._connection.Insert(entity);
    }

    public void InsertRange(IEnumerable<TEntity> entities)
    {
        this._connection.InsertRange(entities);
    }

    public int InsertOrReplace(TEntity entity)
    {
        return this._connection.InsertOrReplace(entity);
    }

    public void InsertOrReplaceAll(IEnumerable<TEntity> entities)
    {
        this._connection.InsertOrReplaceAll(entities);
    }

    public void RunInTransaction(Action action)
    {
        this._connection.RunInTransaction(action);
    }

    public void Update(TEntity entity)
    {
        this._connection.Update(entity);
    }

    public void UpdateRange(IEnumerable<TEntity> entities)
    {
        this._connection.UpdateRange(entities);
    }

    /// <summary>
    /// Removes every row of TEntity's table through DeleteAll and discards the returned count.
    /// </summary>
    public void Truncate()
    {
        this._connection.DeleteAll<TEntity>();
    }
}
