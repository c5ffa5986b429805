using System;
using System.Linq.Expressions;

namespace FTPContentDistributor.Util
{
    public static class ClassUtility
    {
        /// <summary>
        /// The name of the property in an expression such as () => this.Name.
        /// </summary>
        public static string GetPropertyName<T>(Expression<Func<T>> property)
        {
            return ((MemberExpression)property.Body).Member.Name;
        }
    }
}
