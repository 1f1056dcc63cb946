/*
 * Checks that a selector yields distinct values: the distinct projected count must equal the list
 * Count, so an empty list passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melneto.Honeywell.ServiceTool.Database.Import.Extensions
{
    public static class ListExtensions
    {
        public static bool IsUnique<TSource, TResult>(this IList<TSource> source, Func<TSource, TResult> selector)
        {
            return source.Select(selector).Distinct().Count() == source.Count;
        }
    }
}
