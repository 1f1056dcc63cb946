/*
 * Data access contract for one entity type: raw SQL queries, lookup by primary key or predicate, a
 * chainable query, inserts, updates, deletes and emptying the table, plus running work inside a
 * transaction.
 */
using System.Linq.Expressions;

namespace Melneto.Xamarin.Infrastructure.Database.Contracts;

public interface IRepository<TEntity>
{
    IEnumerable<TEntity> Query(string queryText, params object[] args);
    void Delete(TEntity entity);
    void Delete(object primaryKey);
    void DeleteAll(IEnumerable<object> primaryKeys);
    void DeleteAll(IEnumerable<TEntity> entities);
    TEntity GetOne(object primaryKey);
    TEntity GetOne(Expression<Func<TEntity, bool>> predicate);
    ISimpleQueryable<TEntity> Query();
    void Insert(TEntity entity);
    int InsertOrReplace(TEntity entity);
    void InsertOrReplaceAll(IEnumerable<TEntity> objects);
    void InsertRange(IEnumerable<TEntity> entities);
    void Update(TEntity entity);
    void UpdateRange(IEnumerable<TEntity> entities);
    /// <summary>
    /// Removes every row of the entity type's table.
    /// </summary>
    void Truncate();
    void RunInTransaction(Action action);
}
