/*
 * Exposes one SQLiteConnection, given at construction and fixed afterwards, through ISqlConnection
 * and ISqlManagementConnection by forwarding each call directly to sqlite-net or
 * SQLiteNetExtensions. Nothing here locks or checks for a closed connection, so callers using it
 * from several threads must serialize their use themselves. Table returns a
 * SimpleQueryableTableQueryWrapper that streams rows on enumeration.
 */
using Melneto.Xamarin.Infrastructure.Database.Contracts;
using SQLite;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace Melneto.Xamarin.Infrastructure.SqlCipher
{
    public class SqliteConnectionWrapper : ISqlConnection, IDisposable, ISqlManagementConnection
    {
        private readonly SQLiteConnection _connection;

        public SqliteConnectionWrapper(SQLiteConnection connection)
        {
            _connection = connection;
        }

        public void Delete(object objectToDelete)
        {
            _connection.Delete(objectToDelete);
        }

        public void Delete<T>(object primaryKey)
        {
            _connection.Delete<T>(primaryKey);
        }

        public T Find<T>(Expression<Func<T, bool>> predicate) where T : class, new()
        {
            return _connection.Find(predicate);
        }

        public T Find<T>(object primaryKey) where T : class, new()
        {
            return _connection.Find<T>(primaryKey);
        }

        public void Insert(object obj)
        {
            _connection.Insert(obj);
        }

        public void InsertRange(IEnumerable objects)
        {
            // With runInTransaction false, rows already inserted stay written if a later insert
            // fails, unless the caller wraps the call in RunInTransaction.
            _connection.InsertAll(objects, runInTransaction: false);
        }

        public int InsertOrReplace(object entity)
        {
            // Returns the row count sqlite-net reports for the statement.
            return _connection.InsertOrReplace(entity);
        }

        public void InsertOrReplaceAll(IEnumerable objects)
        {
            // Uses the InsertOrReplaceAll extension with its default transaction, so the batch
            // commits or fails together.
            _connection.InsertOrReplaceAll(objects);
        }

        public int Execute(string queryText, params object[] args)
        {
            return _connection.Execute(queryText, args);
        }

        public IEnumerable<T> Query<T>(string queryText, params object[] args) where T : class, new()
        {
            // Query returns a fully read list rather than a lazily read sequence.
            return _connection.Query<T>(queryText, args);
        }

        public ISimpleQueryable<T> Table<T>() where T : class, new()
        {
            return new SimpleQueryableTableQueryWrapper<T>(_connection.Table<T>());
        }

        public void Update(object obj)
        {
            _connection.Update(obj);
        }

        public void UpdateRange(IEnumerable objects)
        {
            _connection.UpdateAll(objects, runInTransaction: false);
        }

        public void Dispose()
        {
            // Disposing the wrapper disposes the connection it was given, so the wrapper owns that
            // connection from construction onward.
            _connection.Dispose();
        }

        public void RunInTransaction(Action action)
        {
            // sqlite-net commits when the action returns and rolls back and rethrows when it
            // throws.
            _connection.RunInTransaction(action);
        }

        public void LoadChildren<T>(T entity, Expression<Func<T, object>> propertyExpression, bool recursive)
        {
            // GetChild fills only the relationship property that the expression names.
            _connection.GetChild(entity, propertyExpression, recursive);
        }

        public void LoadChildren<T>(T entity, bool recursive)
        {
            _connection.GetChildren(entity, recursive);
        }

        public void LoadChildren<T>(IEnumerable<T> entities, bool recursive)
        {
            // One load per entity with no surrounding transaction.
            foreach (T entity in entities)
            {
                _connection.GetChildren(entity, recursive);
            }
        }

        public void LoadChildren<T>(IEnumerable<T> entities, Expression<Func<T, object>> propertyExpression, bool recursive)
        {
            // Resolved once from the expression and reused for each entity.
            PropertyInfo property = propertyExpression.GetProperty();
            foreach (T entity in entities)
            {
                _connection.GetChild(entity, property, recursive);
            }
        }

        public void DropTable<T>()
        {
            _connection.DropTable<T>();
        }

        public void CreateTable<T>()
        {
            // sqlite-net creates the table when it is missing and otherwise adds any mapped
            // columns the table lacks.
            _connection.CreateTable<T>();
        }

        public int DeleteAll<T>()
        {
            // Returns the number of rows sqlite-net reports as deleted.
            return _connection.DeleteAll<T>();
        }
    }
}
