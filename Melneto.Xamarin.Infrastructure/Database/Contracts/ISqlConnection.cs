/*
 * Low-level connection contract that SqlRepository and SqlDbContextBase forward to: typed table
 * queries, raw SQL, lookups, inserts, updates, deletes, transactions and child loading. Writes
 * take plain objects or non-generic sequences, whereas delete by key and DeleteAll take the entity
 * type as a type argument, since a bare key carries no type.
 */
using System.Collections;
using System.Linq.Expressions;

namespace Melneto.Xamarin.Infrastructure.Database.Contracts;

public interface ISqlConnection : IDisposable
{
    ISimpleQueryable<T> Table<T>() where T : class, new();
    IEnumerable<T> Query<T>(string queryText, params object[] args) where T : class, new();
    int Execute(string queryText, params object[] args);
    T Find<T>(object primaryKey) where T : class, new();
    T Find<T>(Expression<Func<T, bool>> predicate) where T : class, new();
    void Insert(object obj);
    void InsertRange(IEnumerable objects);
    int InsertOrReplace(object entity);
    void InsertOrReplaceAll(IEnumerable objects);
    void Update(object obj);
    void UpdateRange(IEnumerable objects);
    void Delete(object objectToDelete);
    void Delete<T>(object primaryKey);
    /// <summary>
    /// Takes no filter; SqlRepository.Truncate calls it to empty a whole table.
    /// </summary>
    int DeleteAll<T>();
    void RunInTransaction(Action action);
    void LoadChildren<T>(T entity, Expression<Func<T, object>> propertyExpression, bool recursive);
    void LoadChildren<T>(T entity, bool recursive);
    void LoadChildren<T>(IEnumerable<T> entities, bool recursive);
    void LoadChildren<T>(IEnumerable<T> entities, Expression<Func<T, object>> propertyExpression, bool recursive);
}
