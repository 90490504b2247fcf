/*
 * Evaluates a member expression at run time by compiling it into a parameterless lambda and
 * returning its value as T.
 */
using System;
using System.Linq.Expressions;

namespace Bralera.DataProvider.TaldeTec.Shared.Helpers
{
    public static class ExpressionHelper<T> where T : class
    {
        public static T GetValueFromMemberExpression(MemberExpression member)
        {
            var objectMember = Expression.Convert(member, typeof(T));
            var getterLambda = Expression.Lambda<Func<T>>(objectMember);
            // Each call compiles a new delegate.
            var getter = getterLambda.Compile();
            return getter();
        }
    }
}
