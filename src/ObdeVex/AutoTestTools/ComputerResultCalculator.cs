using System;
using System.Collections.Generic;
using System.Linq;

namespace ObdeVex.AutoTestTools
{
    /// <summary>
    /// This is the standard-method threshold. It uses positive responses only, and only once there
    /// are enough of them.
    /// </summary>
    public class ComputerResultCalculator : AbstractResultCalculator
    {
        private ComputerTestSettings computerTestSettings;

        public ComputerResultCalculator(ComputerTestSettings computerTestSettings)
        {
            // A default struct, with all fields zero, is treated as unset and replaced by the
            // defaults (3 attempts, 2 successes, range 10).
            this.computerTestSettings = computerTestSettings.Equals(default(ComputerTestSettings)) ? ComputerTestSettings.GetDefaultSettings() : computerTestSettings;
        }

        public override List<float> GetResponses(Stack<CurrentSound> responseStack)
        {
            var responses = new List<float>();
            var positiveResponses = responseStack.Where(e => e.HasResponse);

            // With fewer than MaxAttempts positive responses, or no level heard MinSuccessAttempts
            // times, the list stays empty. That makes the threshold null.
            if (positiveResponses.Count() >= this.computerTestSettings.MaxAttempts)
            {
                var groupedResponses = positiveResponses.GroupBy(value => value.Level);
                // The list holds one distinct level per group, in the stack's enumeration order,
                // with the levels heard MinSuccessAttempts times first, so the first entry is the
                // most recently pushed of them; the others stay for the range check.
                if (groupedResponses.Any(e => e.Count() >= this.computerTestSettings.MinSuccessAttempts))
                    responses = groupedResponses.OrderBy(e => e.Count() < this.computerTestSettings.MinSuccessAttempts).Select(e => e.Key).ToList();
            }

            return responses;
        }

        public override float? GetThreshold(List<float> responses)
        {
            if (responses.Any())
                return (float)Math.Ceiling(responses.FirstOrDefault());
            else
                return default(float?);
        }
        protected override ResultType? GetResultType(List<float> responses, float? level)
        {
            if (responses.Any())
                if (Math.Abs(responses.Max() - responses.Min()) > this.computerTestSettings.ResponseRange)
                    return ResultType.ResponsesRangeTooWide;
                else
                    return level != null ? ResultType.SoundLevel : ResultType.SoundLevelTooHigh;
            // The base returns null for an empty list, so TryGetResult reports failure.
            return base.GetResultType(responses, level);
        }

    }


    public struct ComputerTestSettings
    {
        public int MaxAttempts { get; set; }

        public int MinSuccessAttempts { get; set; }

        public int ResponseRange { get; set; }

        public static ComputerTestSettings GetDefaultSettings()
        => new ComputerTestSettings { ResponseRange = 10, MaxAttempts = 3, MinSuccessAttempts = 2 };
    }
}
