/*
 * Fixes result calculation as a pipeline. GetResponses reduces the sound stack to levels,
 * GetThreshold derives a level from them, and GetResultType classifies both; TryGetResult succeeds
 * when that classification is non-null.
 */
using System.Collections.Generic;

namespace ObdeVex.AutoTestTools
{
    public interface IResultCalculator
    {
        ResultType? GetResult(Stack<CurrentSound> responseStack, out float? level);

        bool TryGetResult(Stack<CurrentSound> responseStack, out float? level);
    }

    public abstract class AbstractResultCalculator : IResultCalculator
    {
        public abstract float? GetThreshold(List<float> responses);

        public abstract List<float> GetResponses(Stack<CurrentSound> responseStack);

        public ResultType? GetResult(Stack<CurrentSound> responseStack, out float? level)
        {
            var responses = GetResponses(responseStack);
            // level is assigned even when the result type below is null, and the same list object
            // goes on to GetResultType.
            level = GetThreshold(responses);

            return GetResultType(responses, level);
        }

        public bool TryGetResult(Stack<CurrentSound> responseStack, out float? level)
        {
            return GetResult(responseStack, out level) != null;
        }

        /// <summary>
        /// Returns null by default, so a subclass that does not override this never succeeds in
        /// TryGetResult.
        /// </summary>
        protected virtual ResultType? GetResultType(List<float> responses, float? level)
        {
            return default(ResultType?);
        }
    }
}
