using System;
using System.Threading;
using System.Threading.Tasks;
using ObdeVex.AutoTestTools.Services.Abstract;

namespace ObdeVex.Tests
{
    /// <summary>
    /// The automatic test's own waits, the given number of times shorter.
    /// </summary>
    internal class ShortDelayer : IAutoTestTaskDelayer
    {
        private readonly int times;

        public ShortDelayer(int times)
        {
            this.times = times;
        }

        public Task Delay(TimeSpan delay, CancellationToken cancellationToken)
        {
            return Task.Delay(TimeSpan.FromTicks(delay.Ticks / times), cancellationToken);
        }
    }
}
