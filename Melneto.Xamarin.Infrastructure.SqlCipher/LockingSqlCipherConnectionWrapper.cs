/*
 * Exposes one already-open SQLiteConnection through ISqlConnection and ISqlManagementConnection,
 * running each operation inside a lock on that connection object. The connection is fixed at
 * construction and cannot be swapped or closed, apart from Dispose. Table hands out
 * LockingSimpleQueryableTableQueryWrapper instances that share the lock. While one of their
 * enumerators is live, this wrapper's calls from other threads wait until the enumerator is
 * disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using Melneto.Xamarin.Infrastructure.Database.Contracts;
using SQLite;
using SQLiteNetExtensions.Extensions;
using System.Reflection;

namespace Melneto.Xamarin.Infrastructure.SqlCipher
{
    public class LockingSqlCipherConnectionWrapper : ISqlConnection, IDisposable, ISqlManagementConnection
    {
        private readonly SQLiteConnection _connection;
        private readonly object _locker;

        public LockingSqlCipherConnectionWrapper(SQLiteConnection connection)
        {
            _connection = connection;
            // The connection itself is the lock, so any other code that locks the same
            // SQLiteConnection instance is also serialized with this wrapper.
            _locker = connection;
        }

        public void Delete(object objectToDelete)
        {
            lock (_locker)
            {
                _connection.Delete(objectToDelete);
            }
        }

        public void Delete<T>(object primaryKey)
        {
            lock (_locker)
            {
                _connection.Delete<T>(primaryKey);
            }
        }

        public T Find<T>(Expression<Func<T, bool>> predicate) where T : class, new()
        {
            lock (_locker)
            {
                return _connection.Find(predicate);
            }
        }

        public T Find<T>(object primaryKey) where T : class, new()
        {
            lock (_locker)
            {
                return _connection.Find<T>(primaryKey);
            }
        }

        public void Insert(object obj)
        {
            lock (_locker)
            {
                _connection.Insert(obj);
            }
        }

        public void InsertRange(IEnumerable objects)
        {
            lock (_locker)
            {
                // With runInTransaction false, a failure partway leaves the earlier rows inserted
                // unless the caller wraps the call in RunInTransaction.
                _connection.InsertAll(objects, runInTransaction: false);
            }
        }

        public int InsertOrReplace(object entity)
        {
            lock (_locker)
            {
                return _connection.InsertOrReplace(entity);
            }
        }

        public void InsertOrReplaceAll(IEnumerable objects)
        {
            lock (_locker)
            {
                // Uses the InsertOrReplaceAll extension with its default transaction, so the whole
                // batch commits or fails together.
                _connection.InsertOrReplaceAll(objects);
            }
        }

        public int Execute(string queryText, params object[] args)
        {
            lock (_locker)
            {
                return _connection.Execute(queryText, args);
            }
        }

        public IEnumerable<T> Query<T>(string queryText, params object[] args) where T : class, new()
        {
            lock (_locker)
            {
                // Query returns a fully read list, so no rows are read after the lock is released.
                return _connection.Query<T>(queryText, args);
            }
        }

        public ISimpleQueryable<T> Table<T>() where T : class, new()
        {
            // The returned query's enumerator keeps the lock during iteration. A thread calling
            // this wrapper from inside its own foreach proceeds, because the monitor is reentrant,
            // while other threads wait.
            return new LockingSimpleQueryableTableQueryWrapper<T>(_connection.Table<T>(), _locker);
        }

        public void Update(object obj)
        {
            lock (_locker)
            {
                _connection.Update(obj);
            }
        }

        public void UpdateRange(IEnumerable objects)
        {
            lock (_locker)
            {
                _connection.UpdateAll(objects, runInTransaction: false);
            }
        }

        public void Dispose()
        {
            lock (_locker)
            {
                // Disposing inside the lock waits for any running operation to finish first.
                _connection.Dispose();
            }
        }

        public void RunInTransaction(Action action)
        {
            lock (_locker)
            {
                // The lock spans the whole action. Calls the action makes through this wrapper on
                // the same thread re-enter the monitor instead of deadlocking.
                _connection.RunInTransaction(action);
            }
        }

        public void LoadChildren<T>(T entity, Expression<Func<T, object>> propertyExpression, bool recursive)
        {
            lock(_locker)
            {
                _connection.GetChild(entity, propertyExpression, recursive);
            }
        }

        public void LoadChildren<T>(T entity, bool recursive)
        {
            lock(_locker)
            {
                _connection.GetChildren(entity, recursive);
            }
        }

        public void LoadChildren<T>(IEnumerable<T> entities, bool recursive)
        {
            lock(_locker)
            {
                // One lock acquisition covers the whole loop, so no other thread's call through
                // this wrapper can interleave between entities.
                foreach(T entity in entities)
                {
                    _connection.GetChildren(entity, recursive);
                }
            }
        }

        public void LoadChildren<T>(IEnumerable<T> entities, Expression<Func<T, object>> propertyExpression, bool recursive)
        {
            // The PropertyInfo is resolved once, before the lock is taken, and reused for each
            // entity.
            var property = propertyExpression.GetProperty();

            lock(_locker)
            {
                foreach(T entity in entities)
                {
                    _connection.GetChild(entity, property, recursive);
                }
            }
        }

        public void DropTable<T>()
        {
            lock(_locker)
            {
                _connection.DropTable<T>();
            }
        }

        public void CreateTable<T>()
        {
            lock(_locker)
            {
                // sqlite-net creates the table when it is missing and otherwise adds any mapped
                // columns the table lacks.
                _connection.CreateTable<T>();
            }
        }

        public int DeleteAll<T>()
        {
            lock (_locker)
            {
                // Returns the number of rows sqlite-net reports as deleted.
                return _connection.DeleteAll<T>();
            }
        }
    }
}
