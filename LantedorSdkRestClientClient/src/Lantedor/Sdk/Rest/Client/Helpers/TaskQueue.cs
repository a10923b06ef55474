/*
 * Runs async work one delegate at a time: a one-slot semaphore makes other callers wait, and
 * releasing it in finally frees the slot even when the work throws.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    /// <summary>Runs the tasks given one after the other.</summary>
    public class TaskQueue
    {
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1);

        public async Task<T> Enqueue<T>(Func<Task<T>> work)
        {
            await _semaphore.WaitAsync().ConfigureAwait(false);
            try
            {
                return await work().ConfigureAwait(false);
            }
            finally
            {
                _semaphore.Release();
            }
        }

        public Task Enqueue(Func<Task> work)
        {
            // Wraps untyped work as Task<bool> to share the same slot; the result is dropped.
            return Enqueue(async () =>
            {
                await work().ConfigureAwait(false);
                return true;
            });
        }
    }
}
