/*
 * Forwards each new acceptable noise level to the acceptanceNoiseLevelChanged callback; with no
 * callback set, the call does nothing.
 */
using System;

namespace ObdeVex.AutoTestTools.Services
{
    public class AutoTestAcceptableNoiseLevelListener
    {
        public Action<double> acceptanceNoiseLevelChanged { get; set; }

        public void ChangeAcceptanceLevel(double acceptanceLevel)
        {
            this.acceptanceNoiseLevelChanged?.Invoke(acceptanceLevel);
        }
    }
}
