/*
 * Waits through Task.Delay behind IAutoTestTaskDelayer, so steps can be given another delayer; the
 * token cancels the wait.
 */
using ObdeVex.AutoTestTools.Services.Abstract;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ObdeVex.AutoTestTools.Services
{
    public class AutoTestTaskDelayer : IAutoTestTaskDelayer
    {
        public Task Delay(TimeSpan delay, CancellationToken cancellationToken)
        {
            return Task.Delay(delay, cancellationToken);
        }
    }
}
