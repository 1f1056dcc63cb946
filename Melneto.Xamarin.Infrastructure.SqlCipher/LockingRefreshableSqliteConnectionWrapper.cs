/*
 * Gives callers one long-lived ISqlConnection whose underlying SQLiteConnection can be installed
 * and removed later. LockingDbConnectionManager installs a connection with SetInnerConnection and
 * removes it with CloseInnerConnection. Between those calls, each operation forwards to the inner
 * connection inside a lock. Outside them, GetConnection throws InvalidOperationException. Table
 * returns a LockingQueryableTableQueryWrapper bound to the current lock object, so its queries are
 * serialized with the calls made here.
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
    public class LockingRefreshableSqliteConnectionWrapper : ISqlConnection, IDisposable, ISqlManagementConnection
    {
        /// <summary>
        /// Null before SetInnerConnection and after CloseInnerConnection. It is read through
        /// GetConnection, so use while closed raises a clear InvalidOperationException rather than
        /// a NullReferenceException.
        /// </summary>
        private SQLiteConnection _connection;
        /// <summary>
        /// Starts as a private object, so calls made before any connection is installed still have
        /// something to lock. SetInnerConnection replaces it with the connection itself.
        /// </summary>
        private object _locker = new object();

        private SQLiteConnection GetConnection()
        {
            if (_connection == null)
            {
                throw new InvalidOperationException("Database connection is closed");
            }

            return _connection;
        }

        internal void SetInnerConnection(SQLiteConnection connection)
        {
            _connection = connection;
            // The connection becomes the lock object, so query wrappers created by Table lock the
            // same monitor as this wrapper's own calls. Query wrappers created earlier keep the
            // lock object they were given.
            _locker = connection;
        }

        internal void CloseInnerConnection()
        {
            // Taking the lock makes closing wait until any operation already running on the
            // connection has finished.
            lock (_locker)
            {
                if (_connection != null)
                {
                    _connection.Close();
                    _connection.Dispose();
                    // Clearing the field makes later operations throw through GetConnection and
                    // turns a second CloseInnerConnection into a no-op.
                    _connection = null;
                }
            }
        }

        public void Dispose()
        {
            lock (_locker)
            {
                // Unlike CloseInnerConnection, this leaves the field set. The null-conditional
                // makes it do nothing when no connection is installed.
                _connection?.Dispose();
            }
        }

        public void Delete(object objectToDelete)
        {
            lock (_locker)
            {
                GetConnection().Delete(objectToDelete);
            }
        }

        public void Delete<T>(object primaryKey)
        {
            lock (_locker)
            {
                GetConnection().Delete<T>(primaryKey);
            }
        }

        public T Find<T>(Expression<Func<T, bool>> predicate) where T : class, new()
        {
            lock (_locker)
            {
                return GetConnection().Find(predicate);
            }
        }

        public T Find<T>(object primaryKey) where T : class, new()
        {
            lock (_locker)
            {
                return GetConnection().Find<T>(primaryKey);
            }
        }

        public void Insert(object obj)
        {
            lock (_locker)
            {
                GetConnection().Insert(obj);
            }
        }

        public void InsertRange(IEnumerable objects)
        {
            lock (_locker)
            {
                // With runInTransaction false, rows are inserted one by one with no transaction of
                // their own, so a failure partway leaves the earlier rows written unless the
                // caller wraps the call in RunInTransaction.
                GetConnection().InsertAll(objects, runInTransaction: false);
            }
        }

        public int InsertOrReplace(object obj)
        {
            lock (_locker)
            {
                return GetConnection().InsertOrReplace(obj);
            }
        }

        public void InsertOrReplaceAll(IEnumerable objects)
        {
            lock (_locker)
            {
                // Uses the InsertOrReplaceAll extension in this namespace with its default
                // runInTransaction of true, so unlike InsertRange the batch commits as one
                // transaction.
                GetConnection().InsertOrReplaceAll(objects);
            }
        }

        public int Execute(string queryText, params object[] args)
        {
            lock (_locker)
            {
                return GetConnection().Execute(queryText, args);
            }
        }

        public IEnumerable<T> Query<T>(string queryText, params object[] args) where T : class, new()
        {
            lock (_locker)
            {
                // sqlite-net's Query returns a fully read list, so all rows are fetched while the
                // lock is held.
                return GetConnection().Query<T>(queryText, args);
            }
        }

        public ISimpleQueryable<T> Table<T>() where T : class, new()
        {
            // The connection is fetched without the lock and throws immediately if none is
            // installed. Only the SQL run later by the returned query takes the lock.
            return new LockingQueryableTableQueryWrapper<T>(GetConnection().Table<T>(), _locker);
        }

        public void Update(object obj)
        {
            lock (_locker)
            {
                GetConnection().Update(obj);
            }
        }

        public void UpdateRange(IEnumerable objects)
        {
            lock (_locker)
            {
                GetConnection().UpdateAll(objects, runInTransaction: false);
            }
        }

        public void RunInTransaction(Action action)
        {
            lock (_locker)
            {
                // The lock is held for the whole transaction, so other threads calling through
                // this wrapper wait until the action returns. The action itself may call this
                // wrapper on the same thread, because Monitor locks are reentrant.
                GetConnection().RunInTransaction(action);
            }
        }

        public void LoadChildren<T>(T entity, Expression<Func<T, object>> propertyExpression, bool recursive)
        {
            lock (_locker)
            {
                // GetChild fills only the relationship property named by the expression on the
                // given entity.
                GetConnection().GetChild(entity, propertyExpression, recursive);
            }
        }

        public void LoadChildren<T>(T entity, bool recursive)
        {
            lock (_locker)
            {
                GetConnection().GetChildren(entity, recursive);
            }
        }

        public void LoadChildren<T>(IEnumerable<T> entities, bool recursive)
        {
            lock (_locker)
            {
                // All entities are loaded under one lock acquisition, so another thread cannot
                // write through this wrapper between them.
                foreach (T entity in entities)
                {
                    GetConnection().GetChildren(entity, recursive);
                }
            }
        }

        public void LoadChildren<T>(IEnumerable<T> entities, Expression<Func<T, object>> propertyExpression, bool recursive)
        {
            // The property is resolved from the expression once, outside the lock, and reused for
            // every entity.
            var property = propertyExpression.GetProperty();

            lock (_locker)
            {
                foreach (T entity in entities)
                {
                    GetConnection().GetChild(entity, property, recursive);
                }
            }
        }

        public void DropTable<T>()
        {
            lock (_locker)
            {
                GetConnection().DropTable<T>();
            }
        }

        public void CreateTable<T>()
        {
            lock (_locker)
            {
                GetConnection().CreateTable<T>();
            }
        }

        public int DeleteAll<T>()
        {
            lock (_locker)
            {
                // Returns the number of rows sqlite-net reports as deleted from the table.
                return GetConnection().DeleteAll<T>();
            }
        }
    }
}
