/*
 * Abstract context that wraps one ISqlConnection and forwards transactions and child loading to
 * it. Subclasses build repositories that all share that connection, and manage the schema by
 * casting the connection to ISqlManagementConnection; disposal is left to them.
 */
using Melneto.Xamarin.Infrastructure.Database.Contracts;
using System.Linq.Expressions;

namespace Melneto.Xamarin.Infrastructure.Database;

public abstract class SqlDbContextBase : IDbContext
{
    public ISqlConnection DbConnection { get; }

    public SqlDbContextBase(ISqlConnection connection)
    {
        this.DbConnection = connection;
    }

    public void RunInTransaction(Action action)
    {
        DbConnection.RunInTransaction(action);
    }

    /// <summary>
    /// Returns a new repository on each call; it holds nothing but the shared connection, so every
    /// repository from one context works on the same connection.
    /// </summary>
    protected IRepository<T> GetRepository<T>()
        where T : class, new()
    {
        return new SqlRepository<T>(this.DbConnection);
    }

    protected void CreateTable<T>()
    {
        // Requires the connection to also implement ISqlManagementConnection, otherwise the cast
        // throws InvalidCastException.
        var managementConnection = (ISqlManagementConnection)this.DbConnection;
        managementConnection.CreateTable<T>();
    }

    protected void DropTable<T>()
    {
        var managementConnection = (ISqlManagementConnection)this.DbConnection;
        managementConnection.DropTable<T>();
    }

    public abstract void Dispose();

    public void LoadChildren<T>(T entity, Expression<Func<T, object>> propertyExpression, bool recursive)
    {
        this.DbConnection.LoadChildren<T>(entity, propertyExpression, recursive);
    }

    public void LoadChildren<T>(T entity, bool recursive)
    {
        this.DbConnection.LoadChildren<T>(entity, recursive);
    }

    public void LoadChildren<T>(IEnumerable<T> entities, bool recursive)
    {
        this.DbConnection.LoadChildren<T>(entities, recursive);
    }
    public void LoadChildren<T>(IEnumerable<T> entities, Expression<Func<T, object>> propertyExpression, bool recursive)
    {
        DbConnection.LoadChildren<T>(entities, propertyExpression, recursive);
    }
}
