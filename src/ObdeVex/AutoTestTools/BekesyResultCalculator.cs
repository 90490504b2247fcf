/*
 * Turns a Bekesy run's stack of played sounds into one averaged level per unbroken run of patient
 * responses. It then picks the threshold as the rounded-up mean of the lowest cluster of those
 * levels, with the cluster size and allowed spread read from settings. A missing threshold gives a
 * null result type.
 */
using ObdeVex.AutoTestTools.Services;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObdeVex.AutoTestTools
{
    public class BekesyResultCalculator : AbstractResultCalculator
    {
        private readonly IAutoTestSettingService autoTestSettingService;

        public BekesyResultCalculator(IAutoTestSettingService autoTestSettingService)
        {
            this.autoTestSettingService = autoTestSettingService;
        }

        public override List<float> GetResponses(Stack<CurrentSound> responseStack)
        {
            // Reverse restores push order, oldest first. GroupAdjacent then splits the sounds into
            // runs that share a HasResponse value. For example no, yes(15), yes(20), no, yes(10)
            // gives responding runs averaging 17.5 and 10.
            var grouppedResponses = responseStack.Reverse().GroupAdjacent(response => response.HasResponse);
            var responsesLevel = new List<float>();
            foreach (var responses in grouppedResponses)
            {
                if (responses.Key)
                {
                    var levelList = responses.Select(s => s.Level);
                    // A float sum divided by the int count is float division, so 15 and 20 give
                    // 17.5 rather than a truncated value.
                    responsesLevel.Add(levelList.Sum() / levelList.Count());
                }
            }

            return responsesLevel;
        }

        public override float? GetThreshold(List<float> responses)
        {
            var reversals = autoTestSettingService.Reversals;
            var peaksAndValleys = autoTestSettingService.PeaksAndValleys;
            // The sort changes the caller's list in place, so the first window that fits is the
            // lowest one. Example: [30, 17.5, 20, 22.5] with Reversals 3 and PeaksAndValleys 5
            // finds 17.5–22.5, spread 5, mean 20. With fewer levels than Reversals the loop never
            // runs and the result is null.
            responses.Sort();
            for (int i = 0; i <= responses.Count() - reversals; i++)
            {
                var consecutiveChanges = responses.Skip(i).Take(reversals);
                var count = consecutiveChanges.Count();
                if (count == reversals && consecutiveChanges.Max() - consecutiveChanges.Min() <= peaksAndValleys)
                {
                    return (float)Math.Ceiling(consecutiveChanges.Sum() / count);
                }
            }

            return default(float?);
        }
        protected override ResultType? GetResultType(List<float> responses, float? level)
        {
            // A null level makes TryGetResult return false; any threshold found is reported as
            // SoundLevel.
            if (level == null)
                return default(ResultType?);
            return ResultType.SoundLevel;
        }
    }
}
