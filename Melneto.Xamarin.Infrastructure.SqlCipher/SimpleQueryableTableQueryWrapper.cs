/*
 * Adapts a sqlite-net TableQuery to ISimpleQueryable without locking. Count, First, ToList and the
 * other terminal methods execute the query at the moment they are called. Ordering, paging and
 * filtering each wrap the new TableQuery that sqlite-net returns and leave this wrapper unchanged.
 * Enumeration streams straight from the TableQuery's own enumerator.
 */
using Melneto.Xamarin.Infrastructure.Database.Contracts;
using SQLite;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Melneto.Xamarin.Infrastructure.SqlCipher
{
    public class SimpleQueryableTableQueryWrapper<T> : ISimpleQueryable<T>, IEnumerable<T>, IEnumerable
    {
        private readonly TableQuery<T> _innerQuery;

        public SimpleQueryableTableQueryWrapper(TableQuery<T> innerQuery)
        {
            _innerQuery = innerQuery;
        }

        public int Count()
        {
            return _innerQuery.Count();
        }

        public int Count(Expression<Func<T, bool>> predicate)
        {
            // The predicate is translated into the SQL, so the database counts only the matching
            // rows.
            return _innerQuery.Count(predicate);
        }

        public T ElementAt(int index)
        {
            return _innerQuery.ElementAt(index);
        }

        public T First()
        {
            return _innerQuery.First();
        }

        public T First(Expression<Func<T, bool>> predicate)
        {
            // Filters in SQL and returns the first match. It throws when nothing matches.
            return _innerQuery.Where(predicate).First();
        }

        public T FirstOrDefault()
        {
            return _innerQuery.FirstOrDefault();
        }

        public T FirstOrDefault(Expression<Func<T, bool>> predicate)
        {
            // Returns default(T) instead of throwing when nothing matches.
            return _innerQuery.Where(predicate).FirstOrDefault();
        }

        public List<T> ToList()
        {
            return _innerQuery.ToList();
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Rows are read while the caller iterates, so SQL runs on the query's connection for
            // the whole loop.
            return _innerQuery.GetEnumerator();
        }

        public ISimpleQueryable<T> OrderBy<U>(Expression<Func<T, U>> orderExpression)
        {
            // A new wrapper around the new ordered query; this instance keeps its original
            // ordering.
            return new SimpleQueryableTableQueryWrapper<T>(_innerQuery.OrderBy(orderExpression));
        }

        public ISimpleQueryable<T> OrderByDescending<U>(Expression<Func<T, U>> orderExpression)
        {
            return new SimpleQueryableTableQueryWrapper<T>(_innerQuery.OrderByDescending(orderExpression));
        }

        public ISimpleQueryable<T> Skip(int count)
        {
            // Skip and Take become OFFSET and LIMIT. For example, OrderBy(...).Skip(20).Take(10)
            // yields rows 21 to 30 of the ordered result.
            return new SimpleQueryableTableQueryWrapper<T>(_innerQuery.Skip(count));
        }

        public ISimpleQueryable<T> Take(int count)
        {
            return new SimpleQueryableTableQueryWrapper<T>(_innerQuery.Take(count));
        }

        public ISimpleQueryable<T> ThenBy<U>(Expression<Func<T, U>> orderExpression)
        {
            return new SimpleQueryableTableQueryWrapper<T>(_innerQuery.ThenBy(orderExpression));
        }

        public ISimpleQueryable<T> ThenByDescending<U>(Expression<Func<T, U>> orderExpression)
        {
            return new SimpleQueryableTableQueryWrapper<T>(_innerQuery.ThenByDescending(orderExpression));
        }

        public ISimpleQueryable<T> Where(Expression<Func<T, bool>> predicate)
        {
            return new SimpleQueryableTableQueryWrapper<T>(_innerQuery.Where(predicate));
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
