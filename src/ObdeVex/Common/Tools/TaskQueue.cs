/*
 * Runs queued work one item at a time: every Enqueue variant holds a single-slot semaphore around
 * its work. Each call reads the current cancellation token before it waits for the semaphore, so
 * ClearQueue cancels work that is already waiting, while work queued afterwards gets a fresh
 * token. Work that finds cancellation requested when its turn comes is skipped. Variants with a
 * result then return default(T), so callers cannot tell a skipped call from one that produced the
 * default value. The running item is only interrupted if it watches the token it receives.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ObdeVex.Common.Tools
{
    public class TaskQueue
    {
        /// <summary>
        /// An initial and maximum count of one make this a mutual exclusion lock that also works
        /// across awaits.
        /// </summary>
        readonly SemaphoreSlim semaphore;
        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        public TaskQueue()
        {
            semaphore = new SemaphoreSlim(1, 1);
        }

        /// <summary>
        /// Calling the method will cancel all queued operations.
        /// </summary>
        /// <remarks>Currently running tasks will finish it's execution before next tasks gets cancelled.</remarks>
        public void ClearQueue()
        {
            // Cancels the token held by every call still waiting, then replaces the source so that
            // later calls are unaffected.
            cancellationTokenSource.Cancel();
            cancellationTokenSource.Dispose();
            cancellationTokenSource = new CancellationTokenSource();
        }

        public async Task<T> Enqueue<T>(Func<T> taskGenerator)
        {
            // The token is taken before waiting so that a ClearQueue during the wait still skips
            // this item.
            var ct = cancellationTokenSource.Token;
            await semaphore.WaitAsync();
            try
            {
                if (!ct.IsCancellationRequested)
                {
                    // Runs synchronously on the caller's context while the semaphore is held.
                    return taskGenerator.Invoke();
                }
                return default(T);
            }
            finally
            {
                semaphore.Release();
            }
        }

        /// <summary>
        /// The action provided will be enqueued and passed with local `CancellationToken` to be able to 
        /// respond properly upon cancelation request.
        /// </summary>
        /// <param name="task">The task to be enqueued.</param>
        public void Enqueue(Action<CancellationToken> task)
        {
            var ct = cancellationTokenSource.Token;
            // Fire and forget: this returns at once, and the caller never sees exceptions thrown
            // by task. Because ct is passed to Task.Run, the outer task never starts if the queue
            // was cleared first.
            Task.Run(async () =>
            {
                try
                {
                    await semaphore.WaitAsync();
                    if (!ct.IsCancellationRequested)
                    {
                        await Task.Run(() => task(ct), ct);
                    }
                }
                finally
                {
                    semaphore.Release();
                }

            }, ct);
        }

        public async Task<T> Enqueue<T>(Func<CancellationToken, Task<T>> taskGenerator)
        {
            var ct = cancellationTokenSource.Token;
            await semaphore.WaitAsync();
            // Console markers around the guarded section, written by this overload only.
            Console.WriteLine("StartEnqueue");
            try
            {
                if (!ct.IsCancellationRequested)
                {
                    return await taskGenerator(ct);
                }
                return default(T);
            }
            finally
            {
                Console.WriteLine("ReleaseEnqueue");
                semaphore.Release();
            }
        }

        public async Task Enqueue(Func<CancellationToken, Task> taskGenerator)
        {
            var ct = cancellationTokenSource.Token;
            await semaphore.WaitAsync();
            try
            {
                if (!ct.IsCancellationRequested)
                    await taskGenerator(ct);
            }
            finally
            {
                semaphore.Release();
            }
        }

        /// <summary>
        /// The action provided will be synchronously enqueued and blocking until it's done.
        /// </summary>
        /// <param name="task">The task to be enqueued.</param>
        public void EnqueueAndWait(Action<CancellationToken> task)
        {
            var ct = cancellationTokenSource.Token;
            try
            {
                // Blocks the calling thread until the semaphore is free, so calling this from
                // inside other work already running on this queue would wait forever.
                semaphore.Wait();
                if (!ct.IsCancellationRequested)
                {
                    task(ct);
                }
            }
            finally
            {
                semaphore.Release();
            }
        }

        [Obsolete("Please do not use this method. If possible please useTask Enqueue(Func<CancellationToken, Task> taskGenerator) instead.")]
        public async Task<T> EnqueueAsync<T>(Func<CancellationToken, T> task)
        {
            var ct = cancellationTokenSource.Token;
            await semaphore.WaitAsync();
            try
            {
                if (!ct.IsCancellationRequested)
                {
                    // Runs task on the thread pool while still holding the semaphore, so the queue
                    // stays blocked until it finishes.
                    return await Task.Run(() => task(ct), ct);
                }
                return default(T);
            }
            finally
            {
                semaphore.Release();
            }
        }

        [Obsolete("Please do not use this method. If possible please use Task Enqueue(Func<CancellationToken, Task> taskGenerator) instead.")]
        public async Task EnqueueAsync(Action<CancellationToken> task)
        {
            var ct = cancellationTokenSource.Token;
            await semaphore.WaitAsync();
            try
            {
                if (!ct.IsCancellationRequested)
                {
                    await Task.Run(() => task(ct), ct);
                }
            }
            finally
            {
                semaphore.Release();
            }
        }
    }
}
