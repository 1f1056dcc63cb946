/*
 * Wraps a sqlite-net TableQuery so that its SQL runs under a shared lock object, and streams rows
 * during enumeration instead of buffering them. Count, First, ToList and the other terminal calls
 * hold the lock for a single query. The building calls return new wrappers over the derived
 * TableQuery with the same lock object. GetEnumerator returns the nested enumerator, which takes
 * the lock when it is created and releases it only when disposed. Rows are therefore read while
 * the caller iterates, and every other user of that lock on another thread waits until the loop
 * ends.
 */
using SQLite;
using Melneto.Xamarin.Infrastructure.Database.Contracts;
using System.Collections.Generic;
using System.Linq.Expressions;
using System;
using System.Collections;
using System.Threading;

namespace Melneto.Xamarin.Infrastructure.SqlCipher
{
    public partial class LockingSimpleQueryableTableQueryWrapper<T> : ISimpleQueryable<T>, IEnumerable<T>, IEnumerable
    {
        private readonly TableQuery<T> _innerQuery;
        private readonly object _locker;

        public LockingSimpleQueryableTableQueryWrapper(TableQuery<T> innerQuery, object locker)
        {
            _innerQuery = innerQuery;
            _locker = locker;
        }

        /// <summary>
        /// Holds the monitor from construction until Dispose. It must be disposed, as foreach does,
        /// and on the thread that created it, because Monitor.Exit only releases a lock held by the
        /// calling thread.
        /// </summary>
        public class LockingEnumeratorWrapper : IEnumerator<T>
        {
            private readonly IEnumerator<T> _innerEnumerator;
            private readonly object _locker;

            /// <summary>
            /// Takes a factory rather than an enumerator, so the inner enumerator is created only
            /// after the lock is held.
            /// </summary>
            public LockingEnumeratorWrapper(Func<IEnumerator<T>> innerEnumeratorFactory, object locker)
            {
                _locker = locker;
                Monitor.Enter(_locker);

                try
                {
                    _innerEnumerator = innerEnumeratorFactory();
                }
                catch
                {
                    // If creating the inner enumerator throws, the lock is released here, because
                    // the caller never receives an object it could dispose.
                    Monitor.Exit(_locker);
                    throw;
                }
            }

            public T Current => _innerEnumerator.Current;

            object IEnumerator.Current => Current;

            public void Dispose()
            {
                // The inner enumerator is disposed before the lock is released, so its cleanup
                // still runs under the lock.
                _innerEnumerator.Dispose();
                Monitor.Exit(_locker);
            }

            public bool MoveNext()
            {
                // Takes no lock of its own and relies on the lock held since construction.
                return _innerEnumerator.MoveNext();
            }

            public void Reset()
            {
                _innerEnumerator.Reset();
            }
        }

        public int Count()
        {
            lock (_locker)
            {
                return _innerQuery.Count();
            }
        }

        public int Count(Expression<Func<T, bool>> predicate)
        {
            lock (_locker)
            {
                return _innerQuery.Count(predicate);
            }
        }

        public T ElementAt(int index)
        {
            lock (_locker)
            {
                return _innerQuery.ElementAt(index);
            }
        }

        public T First()
        {
            lock (_locker)
            {
                return _innerQuery.First();
            }
        }

        public T First(Expression<Func<T, bool>> predicate)
        {
            lock (_locker)
            {
                // The predicate is applied in SQL through Where, then First takes the first row.
                // It throws when none match, while FirstOrDefault returns default(T).
                return _innerQuery.Where(predicate).First();
            }
        }

        public T FirstOrDefault()
        {
            lock (_locker)
            {
                return _innerQuery.FirstOrDefault();
            }
        }

        public T FirstOrDefault(Expression<Func<T, bool>> predicate)
        {
            lock (_locker)
            {
                return _innerQuery.Where(predicate).FirstOrDefault();
            }
        }

        public List<T> ToList()
        {
            lock (_locker)
            {
                return _innerQuery.ToList();
            }
        }

        public ISimpleQueryable<T> OrderBy<U>(Expression<Func<T, U>> orderExpression)
        {
            // Each building call returns a new wrapper over the derived query and leaves this one
            // unchanged. The lock object passes along the chain.
            return new LockingSimpleQueryableTableQueryWrapper<T>(_innerQuery.OrderBy(orderExpression), _locker);
        }

        public ISimpleQueryable<T> OrderByDescending<U>(Expression<Func<T, U>> orderExpression)
        {
            return new LockingSimpleQueryableTableQueryWrapper<T>(_innerQuery.OrderByDescending(orderExpression), _locker);
        }

        public ISimpleQueryable<T> Skip(int count)
        {
            return new LockingSimpleQueryableTableQueryWrapper<T>(_innerQuery.Skip(count), _locker);
        }

        public ISimpleQueryable<T> Take(int count)
        {
            return new LockingSimpleQueryableTableQueryWrapper<T>(_innerQuery.Take(count), _locker);
        }

        public ISimpleQueryable<T> ThenBy<U>(Expression<Func<T, U>> orderExpression)
        {
            return new LockingSimpleQueryableTableQueryWrapper<T>(_innerQuery.ThenBy(orderExpression), _locker);
        }

        public ISimpleQueryable<T> ThenByDescending<U>(Expression<Func<T, U>> orderExpression)
        {
            return new LockingSimpleQueryableTableQueryWrapper<T>(_innerQuery.ThenByDescending(orderExpression), _locker);
        }

        public ISimpleQueryable<T> Where(Expression<Func<T, bool>> predicate)
        {
            return new LockingSimpleQueryableTableQueryWrapper<T>(_innerQuery.Where(predicate), _locker);
        }

        public IEnumerator<T> GetEnumerator()
        {
            // The lambda postpones calling GetEnumerator on the TableQuery until the wrapper's
            // constructor holds the lock.
            return new LockingEnumeratorWrapper(() => _innerQuery.GetEnumerator(), _locker);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
