/*
 * Evaluates a parameterless member access, such as a captured field or a static property, by
 * compiling it into a Func that returns the value cast to T.
 */
using System;
using System.Linq.Expressions;
using System.Text;

namespace Bralera.Common.Services.Helpers
{
    public static class ExpressionHelper<T> where T:class
    {
        public static T GetValueFromMemberExpression(MemberExpression member)
        {
            // The conversion happens when the lambda runs, so a value that is not a T fails at the
            // getter() call, and a new delegate is compiled on every call.
            var lambda = Expression.Lambda<Func<T>>(Expression.Convert(member, typeof(T)));
            var getter = lambda.Compile();

            return getter();
        }
    }
}
