/*
 * Minimal LINQ-like query over one table. Where, OrderBy, ThenBy, Skip and Take return another
 * queryable to chain on, while Count, First, ElementAt and ToList produce results; the query can
 * also be enumerated directly.
 */
using System.Linq.Expressions;

namespace Melneto.Xamarin.Infrastructure.Database.Contracts;

public interface ISimpleQueryable<T> : IEnumerable<T>
{
    int Count();
    int Count(Expression<Func<T, bool>> predicate);
    T ElementAt(int index);
    T First();
    T First(Expression<Func<T, bool>> predicate);
    T FirstOrDefault();
    T FirstOrDefault(Expression<Func<T, bool>> predicate);
    List<T> ToList();
    ISimpleQueryable<T> OrderBy<U>(Expression<Func<T, U>> orderExpression);
    ISimpleQueryable<T> OrderByDescending<U>(Expression<Func<T, U>> orderExpression);
    ISimpleQueryable<T> Skip(int count);
    ISimpleQueryable<T> Take(int count);
    /// <summary>
    /// Secondary ordering, meant to follow OrderBy or OrderByDescending.
    /// </summary>
    ISimpleQueryable<T> ThenBy<U>(Expression<Func<T, U>> orderExpression);
    ISimpleQueryable<T> ThenByDescending<U>(Expression<Func<T, U>> orderExpression);
    ISimpleQueryable<T> Where(Expression<Func<T, bool>> predicate);
}
