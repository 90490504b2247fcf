/*
 * Collects per-frequency results in the order they are added. After each append, AddResult passes
 * ResultAdded, if set, the live list itself rather than a copy.
 */
using System;
using System.Collections.Generic;

namespace ObdeVex.AutoTestTools
{
    public class TestResult
    {
        private List<FrequencyResult> results = new List<FrequencyResult>();

        public Action<IEnumerable<FrequencyResult>> ResultAdded;

        public IEnumerable<FrequencyResult> Results
        {
            get
            {
                return this.results;
            }
        }

        public void AddResult(FrequencyResult newResult)
        {
            results.Add(newResult);
            ResultAdded?.Invoke(this.Results);
        }
    }
}
