/*
 * Declares how a stack of presented sounds becomes a result type and level, either returned
 * directly or through a try-pattern.
 */
using System.Collections.Generic;

namespace ObdeVex.AutoTestTools
{
    public interface IResultCalculator
    {
        ResultType? GetResult(Stack<CurrentSound> responseStack, out float? level);
        bool TryGetResult(Stack<CurrentSound> responseStack, out float? level);
    }
}
