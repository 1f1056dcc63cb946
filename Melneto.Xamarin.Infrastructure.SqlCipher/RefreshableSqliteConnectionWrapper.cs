/*
 * Gives callers one long-lived ISqlConnection whose inner SQLiteConnection is installed with
 * SetInnerConnection and removed with CloseInnerConnection, without any locking. Each operation
 * fetches the current connection through GetConnection, which throws InvalidOperationException
 * while none is installed, and then forwards the call to sqlite-net or SQLiteNetExtensions.
 * Nothing here serializes access, so callers on several threads must coordinate among themselves.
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
    public class RefreshableSqliteConnectionWrapper : ISqlConnection, IDisposable, ISqlManagementConnection
    {
        /// <summary>
        /// Null before SetInnerConnection and after CloseInnerConnection. Every operation reads it
        /// through GetConnection.
        /// </summary>
        private SQLiteConnection _connection;

        private SQLiteConnection GetConnection()
        {
            if (_connection == null)
            {
                throw new InvalidOperationException("Database connection is closed");
            }

            return _connection;
        }

        /// <summary>
        /// Internal, so only code in this assembly can install or remove the connection.
        /// </summary>
        internal void SetInnerConnection(SQLiteConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Close, then Dispose, then null: a second call does nothing, and later operations throw
        /// from GetConnection.
        /// </summary>
        internal void CloseInnerConnection()
        {
            if (_connection != null)
            {
                _connection.Close();
                _connection.Dispose();
                _connection = null;
            }
        }

        public void Dispose()
        {
            // Unlike CloseInnerConnection, this leaves the field set. The null-conditional makes
            // it a no-op when no connection is installed.
            _connection?.Dispose();
        }

        public void Delete(object objectToDelete)
        {
            GetConnection().Delete(objectToDelete);
        }

        public void Delete<T>(object primaryKey)
        {
            GetConnection().Delete<T>(primaryKey);
        }

        public T Find<T>(Expression<Func<T, bool>> predicate) where T : class, new()
        {
            return GetConnection().Find(predicate);
        }

        public T Find<T>(object primaryKey) where T : class, new()
        {
            return GetConnection().Find<T>(primaryKey);
        }

        public void Insert(object obj)
        {
            GetConnection().Insert(obj);
        }

        public void InsertRange(IEnumerable objects)
        {
            // Without a transaction of its own, rows inserted before a failure stay written.
            GetConnection().InsertAll(objects, runInTransaction: false);
        }

        public int InsertOrReplace(object obj)
        {
            return GetConnection().InsertOrReplace(obj);
        }

        public void InsertOrReplaceAll(IEnumerable objects)
        {
            // Uses the InsertOrReplaceAll extension with its default runInTransaction of true, so
            // this batch commits as one transaction.
            GetConnection().InsertOrReplaceAll(objects);
        }

        public int Execute(string queryText, params object[] args)
        {
            return GetConnection().Execute(queryText, args);
        }

        public IEnumerable<T> Query<T>(string queryText, params object[] args) where T : class, new()
        {
            return GetConnection().Query<T>(queryText, args);
        }

        public ISimpleQueryable<T> Table<T>() where T : class, new()
        {
            // GetConnection runs now, so Table throws at once when no connection is installed, not
            // when the query later executes.
            return new SimpleQueryableTableQueryWrapper<T>(GetConnection().Table<T>());
        }

        public void Update(object obj)
        {
            GetConnection().Update(obj);
        }

        public void UpdateRange(IEnumerable objects)
        {
            GetConnection().UpdateAll(objects, runInTransaction: false);
        }

        public void RunInTransaction(Action action)
        {
            // sqlite-net commits when the action returns and rolls back and rethrows when it
            // throws.
            GetConnection().RunInTransaction(action);
        }

        public void LoadChildren<T>(T entity, Expression<Func<T, object>> propertyExpression, bool recursive)
        {
            GetConnection().GetChild(entity, propertyExpression, recursive);
        }

        public void LoadChildren<T>(T entity, bool recursive)
        {
            GetConnection().GetChildren(entity, recursive);
        }

        public void LoadChildren<T>(IEnumerable<T> entities, bool recursive)
        {
            foreach (T entity in entities)
            {
                // GetConnection runs for each entity, so if the connection is closed partway
                // through, the loop throws with the earlier entities already loaded.
                GetConnection().GetChildren(entity, recursive);
            }
        }

        public void LoadChildren<T>(IEnumerable<T> entities, Expression<Func<T, object>> propertyExpression, bool recursive)
        {
            // The PropertyInfo is resolved once from the expression and reused for each entity.
            var property = propertyExpression.GetProperty();
            foreach (T entity in entities)
            {
                GetConnection().GetChild(entity, property, recursive);
            }
        }

        public void DropTable<T>()
        {
            GetConnection().DropTable<T>();
        }

        public void CreateTable<T>()
        {
            GetConnection().CreateTable<T>();
        }

        public int DeleteAll<T>()
        {
            // Returns the number of rows sqlite-net reports as deleted.
            return GetConnection().DeleteAll<T>();
        }
    }
}
