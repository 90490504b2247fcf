/*
 * A rule builder. AddRule takes a predicate and returns the set, so calls can be chained.
 */
using System;

namespace ObdeVex.Common.Tools
{
     public interface IRuleSet<TResultType, out TInputType>
     {
          IRuleSet<TResultType, TInputType> AddRule(Func<TInputType, bool> predicate);
     }
}
