/*
 * Wraps a sqlite-net TableQuery so that every call that executes SQL holds a shared lock object,
 * the same one the owning connection wrapper uses for its own operations. The ordering, paging and
 * filtering methods only build a new TableQuery and take no lock. They wrap the result with the
 * same lock object, so the whole chain keeps it. Enumeration reads the full result with ToList
 * under the lock and then iterates that list, so the lock is not held while the caller loops.
 */
using Melneto.Xamarin.Infrastructure.Database.Contracts;
using SQLite;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Melneto.Xamarin.Infrastructure.SqlCipher
{
    public class LockingQueryableTableQueryWrapper<T> : ISimpleQueryable<T>
    {
        private readonly TableQuery<T> _innerQuery;
        /// <summary>
        /// Shared with the connection wrapper and with every query derived from this one. Locking
        /// the same object serializes these queries with writes made through that wrapper.
        /// </summary>
        private readonly object _locker;

        public LockingQueryableTableQueryWrapper(TableQuery<T> innerQuery, object locker)
        {
            _innerQuery = innerQuery;
            _locker = locker;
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
                // The predicate becomes part of the generated SQL, so only the matching rows are
                // counted by the database.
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
                // Where builds a filtered query and First executes it, both inside one lock. First
                // throws when no row matches.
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
                // Same as First with a predicate, except that it returns default(T) when no row
                // matches.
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
            // Returns a new wrapper rather than changing this one, because TableQuery ordering
            // yields a new query; the original wrapper still returns unordered rows.
            return new LockingQueryableTableQueryWrapper<T>(_innerQuery.OrderBy(orderExpression), _locker);
        }

        public ISimpleQueryable<T> OrderByDescending<U>(Expression<Func<T, U>> orderExpression)
        {
            return new LockingQueryableTableQueryWrapper<T>(_innerQuery.OrderByDescending(orderExpression), _locker);
        }

        public ISimpleQueryable<T> Skip(int count)
        {
            // Skip and Take become OFFSET and LIMIT in the SQL. For example,
            // OrderBy(...).Skip(20).Take(10) reads rows 21 to 30 of the ordered result.
            return new LockingQueryableTableQueryWrapper<T>(_innerQuery.Skip(count), _locker);
        }

        public ISimpleQueryable<T> Take(int count)
        {
            return new LockingQueryableTableQueryWrapper<T>(_innerQuery.Take(count), _locker);
        }

        public ISimpleQueryable<T> ThenBy<U>(Expression<Func<T, U>> orderExpression)
        {
            return new LockingQueryableTableQueryWrapper<T>(_innerQuery.ThenBy(orderExpression), _locker);
        }

        public ISimpleQueryable<T> ThenByDescending<U>(Expression<Func<T, U>> orderExpression)
        {
            return new LockingQueryableTableQueryWrapper<T>(_innerQuery.ThenByDescending(orderExpression), _locker);
        }

        public ISimpleQueryable<T> Where(Expression<Func<T, bool>> predicate)
        {
            return new LockingQueryableTableQueryWrapper<T>(_innerQuery.Where(predicate), _locker);
        }

        /// <summary>
        /// A snapshot: rows are fetched once under the lock and then enumerated without it, so
        /// writes made during the loop do not change the rows seen.
        /// </summary>
        public IEnumerator<T> GetEnumerator() => ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
