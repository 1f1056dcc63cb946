using System;
using System.Linq.Expressions;

namespace Melneto.Honeywell.ServiceTool.Common
{
    /// <summary>
    /// Reflection.
    /// </summary>
    public static class ReflectionExtensions
    {
        /// <summary>
        /// Get property name.
        /// </summary>
        /// <typeparam name="TObject"></typeparam>
        /// <typeparam name="TProperty"></typeparam>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static string GetPropertyName<TObject, TProperty>(this Expression<Func<TObject, TProperty>> expression)
        {
            // The cast case covers value-type properties boxed to object, where the body is a
            // Convert wrapping the member access. Any other non-member body throws
            // InvalidCastException or yields null.
            var member = (expression.Body as MemberExpression) ?? ((UnaryExpression)expression.Body).Operand as MemberExpression;

            return member?.Member.Name;
        }
    }
}
