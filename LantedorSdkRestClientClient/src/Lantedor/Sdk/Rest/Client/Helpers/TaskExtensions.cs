using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Connection;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    /// <summary>Helpers for tasks, web errors and the SignalR state.</summary>
    public static class TaskExtensions
    {
        /// <summary>Runs a task without waiting for it; its error is dropped.</summary>
        public static void FireAndForget(this Task task)
        {
            task?.ContinueWith(t => { var ignored = t.Exception; }, TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>A task that ends with the given one and hands its error, if any, to the handler.</summary>
        public static async Task OnException(this Task task, Action<Exception> onException)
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

        /// <summary>Fails with a TimeoutException when the task takes longer than the delay.</summary>
        public static async Task<T> WithTimeout<T>(this Task<T> task, int milliseconds)
        {
            if (await Task.WhenAny(task, Task.Delay(milliseconds)).ConfigureAwait(false) != task)
                throw new TimeoutException();
            return await task.ConfigureAwait(false);
        }

        public static async Task WithTimeout(this Task task, int milliseconds)
        {
            if (await Task.WhenAny(task, Task.Delay(milliseconds)).ConfigureAwait(false) != task)
                throw new TimeoutException();
            await task.ConfigureAwait(false);
        }

        /// <summary>Stops waiting for the task when the token is cancelled.</summary>
        public static async Task WithCancellation(this Task task, CancellationToken token)
        {
            var cancelled = new TaskCompletionSource<bool>();
            using (token.Register(() => cancelled.TrySetResult(true)))
            {
                if (await Task.WhenAny(task, cancelled.Task).ConfigureAwait(false) != task)
                    throw new OperationCanceledException(token);
            }
            await task.ConfigureAwait(false);
        }

        public static async Task<T> WithCancellation<T>(this Task<T> task, CancellationToken token)
        {
            await ((Task)task).WithCancellation(token).ConfigureAwait(false);
            return await task.ConfigureAwait(false);
        }

        public static StreamerBase.ConnectionState ToConnectionState(this Microsoft.AspNet.SignalR.Client.ConnectionState state)
        {
            switch (state)
            {
                case Microsoft.AspNet.SignalR.Client.ConnectionState.Connected: return StreamerBase.ConnectionState.Connected;
                case Microsoft.AspNet.SignalR.Client.ConnectionState.Connecting: return StreamerBase.ConnectionState.Connecting;
                case Microsoft.AspNet.SignalR.Client.ConnectionState.Reconnecting: return StreamerBase.ConnectionState.Reconnecting;
                default: return StreamerBase.ConnectionState.Disconnected;
            }
        }

        /// <summary>The failure of a call that got no reply from the server.</summary>
        public static RestResponseException ToRestResponseException(this WebException exception)
        {
            var response = exception.Response is HttpWebResponse http ? new RestResponse(http) : new RestResponse(exception.Status);
            return new RestResponseException(response, exception);
        }

        public static HttpStatusCode ExtractHttpStatusCode(this WebResponse response)
        {
            return (response as HttpWebResponse)?.StatusCode ?? HttpStatusCode.OK;
        }
    }
}
