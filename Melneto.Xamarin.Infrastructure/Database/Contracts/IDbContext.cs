/*
 * Contract for a database context that exposes its connection, runs work in a transaction and
 * loads child relations of an entity or of several entities.
 */
using System.Linq.Expressions;

namespace Melneto.Xamarin.Infrastructure.Database.Contracts;

public interface IDbContext : IDisposable
{
    ISqlConnection DbConnection { get; }

    void RunInTransaction(Action action);
    void LoadChildren<T>(T entity, Expression<Func<T, object>> propertyExpression, bool recursive = false);
    void LoadChildren<T>(T entity, bool recursive);
    void LoadChildren<T>(IEnumerable<T> entities, bool recursive);
    void LoadChildren<T>(IEnumerable<T> entities, Expression<Func<T, object>> propertyExpression, bool recursive = false);
}
