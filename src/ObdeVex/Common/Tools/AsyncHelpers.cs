using System;
using System.Threading.Tasks;

namespace ObdeVex.Common.Tools
{
    /// <summary>
    /// Runs asynchronous work from synchronous code.
    /// </summary>
    public static class AsyncHelpers
    {
        /// <summary>
        /// Starts the work on the thread pool and blocks until it ends, so a caller on the UI thread
        /// does not wait on a continuation that needs that thread. Exceptions come out unwrapped.
        /// </summary>
        public static T RunSync<T>(Func<Task<T>> task)
        {
            return Task.Run(task).GetAwaiter().GetResult();
        }
    }
}
