using System;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Core.Extensions
{
    /// <summary>
    /// Tasks run without being awaited. The methods are generic so that, in a file that also uses
    /// the REST client's helpers of the same name, the calls still resolve.
    /// </summary>
    public static class TaskExtensions
    {
        /// <summary>
        /// A task that ends with the given one and hands its exception, if any, to the handler
        /// instead of throwing it.
        /// </summary>
        public static async Task OnException<TTask>(this TTask task, Action<Exception> onException)
            where TTask : Task
        {
            try
            {
                await task.ConfigureAwait(false);
            }
            catch (Exception e)
            {
                onException?.Invoke(e);
            }
        }

        /// <summary>
        /// A task that ends with the given one and then runs the action, however the task ended.
        /// </summary>
        public static async Task OnCompletion<TTask>(this TTask task, Action onCompletion)
            where TTask : Task
        {
            try
            {
                await task.ConfigureAwait(false);
            }
            finally
            {
                onCompletion?.Invoke();
            }
        }

        /// <summary>
        /// Lets the task run on its own; an exception it ends with is observed and dropped.
        /// </summary>
        public static void FireAndForget<TTask>(this TTask task)
            where TTask : Task
        {
            task?.ContinueWith(t => { var ignored = t.Exception; }, TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
