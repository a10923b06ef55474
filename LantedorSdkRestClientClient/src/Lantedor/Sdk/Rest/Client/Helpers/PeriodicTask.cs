/*
 * Calls an async action repeatedly, waiting period after each call completes, until the token is
 * cancelled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    public class PeriodicTask
    {
        public static async Task Run(Func<Task> action, TimeSpan period, CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {      
                if (!cancellationToken.IsCancellationRequested)
                {
                    // The wait begins only after the action finishes, so its run time adds to the
                    // spacing. An exception from the action ends the loop.
                    var task = action();
                    await task;
                }

                // The empty continuation absorbs the cancellation of the delay, so cancelling ends
                // the loop through the while check rather than by throwing.
                await Task.Delay(period, cancellationToken)
                .ContinueWith(tsk =>
                {

                });
            }
        }

        public static Task Run(Func<Task> action, TimeSpan period)
        {
            return Run(action, period, CancellationToken.None);
        }
    }
}
