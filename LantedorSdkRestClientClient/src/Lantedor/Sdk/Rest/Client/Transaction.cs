using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Connection;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client
{
    /// <summary>
    /// Calls grouped together. Requests added to it are sent as one REST transaction when it executes, each reply going to
    /// its handler; a call queued to it is already made, and its result goes to its callback as soon as it is in, so the
    /// caller that awaits the queuing has it.
    /// </summary>
    public class Transaction : IDisposable
    {
        private readonly IRestTransaction _requests;
        private readonly Dictionary<int, Func<IRestResponse, Task>> _handlers = new Dictionary<int, Func<IRestResponse, Task>>();
        private readonly List<Func<Task>> _queued = new List<Func<Task>>();

        public Transaction(IRestConnection connection)
        {
            _requests = connection.CreateTransaction();
        }

        /// <summary>The transaction calls are being gathered in, if any: calls made outside of one run at once.</summary>
        public static Transaction CurrentTransaction => null;

        /// <summary>Queues a call already made; the callback gets its result.</summary>
        public async Task QueueAsync<T>(Task<T> call, Action<T> callback = null)
        {
            T result = await call.ConfigureAwait(false);
            callback?.Invoke(result);
        }

        /// <summary>Queues a call already made; the callback gets its result and is awaited.</summary>
        public async Task QueueAsync<T>(Task<T> call, Func<T, Task> callback)
        {
            await callback(await call.ConfigureAwait(false)).ConfigureAwait(false);
        }

        /// <summary>Adds a request; the handler gets its reply. Without a path, no request is sent and the handler gets an empty reply.</summary>
        public int AddTransactionOperation<T>(string uri, string verb, JContainer body, Func<IRestResponse, Task<T>> responseHandler)
        {
            if (uri == null)
            {
                lock (_queued)
                    _queued.Add(() => responseHandler(new RestResponse()));
                return -1;
            }

            lock (_handlers)
            {
                int index = _requests.AddTransactionOperation(uri, verb, body);
                _handlers[index] = response => responseHandler(response);
                return index;
            }
        }

        public async Task<IRestTransactionResponse> ExecuteAsync(CancellationToken? token = null)
        {
            List<Func<Task>> queued;
            lock (_queued)
            {
                queued = new List<Func<Task>>(_queued);
                _queued.Clear();
            }

            foreach (var call in queued)
                await call().ConfigureAwait(false);

            var response = await _requests.ExecuteTransactionAsync(token).ConfigureAwait(false);
            foreach (var result in response.TransactionResult)
            {
                if (_handlers.TryGetValue(result.Index, out Func<IRestResponse, Task> handler))
                    await handler(new RestResponse(result.StatusCode, false, result.Result)).ConfigureAwait(false);
            }

            return response;
        }

        public void Dispose()
        {
            lock (_queued)
                _queued.Clear();
        }
    }
}
