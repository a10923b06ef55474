/*
 * Queues requests with their bodies. On execution it sends them one at a time through the
 * connection, awaiting each before the next. Each reply's status and body are written back into
 * its queued entry, which is also added to the response. The response starts at 200 and takes the
 * status of any call that returns neither 200 nor 201; a later such status overwrites an earlier
 * one, and such a reply does not stop the remaining calls.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Connection
{
    /// <summary>Requests sent one after the other when the transaction executes; each one's reply is kept.</summary>
    public class RestTransaction : IRestTransaction
    {
        private readonly IRestConnection _connection;
        private readonly List<TransactionResult> _operations = new List<TransactionResult>();
        private readonly List<JContainer> _bodies = new List<JContainer>();

        public RestTransaction(IRestConnection connection)
        {
            _connection = connection;
        }

        public int Count => _operations.Count;

        public int AddTransactionOperation(string uri, string verb, JContainer body, object context = null)
        {
            // Index is the count before the add, so it equals the value returned below. The body
            // sits in a parallel list at the same position.
            _operations.Add(new TransactionResult { Index = _operations.Count, Uri = uri, Verb = verb, Context = context });
            _bodies.Add(body);
            return _operations.Count - 1;
        }

        public async Task<IRestTransactionResponse> ExecuteTransactionAsync(CancellationToken? token = null)
        {
            var result = new RestTransactionResponse();
            for (int i = 0; i < _operations.Count; i++)
            {
                var operation = _operations[i];
                // The body is turned into text only here, so changes made to it after it was added
                // are sent. A null body sends null.
                var response = await _connection.ExecuteRequestAsync(operation.Uri, operation.Verb, _bodies[i]?.ToString(), token).ConfigureAwait(false);
                operation.StatusCode = response.StatusCode;
                operation.Result = response.Body;
                result.TransactionResult.Add(operation);
                // For example, replies of 200, 404 and 500 leave the response at 500, and 200, 201
                // gives 200.
                if (response.StatusCode != HttpStatusCode.OK && response.StatusCode != HttpStatusCode.Created)
                    result.StatusCode = response.StatusCode;
            }
            return result;
        }

        public override string ToString() => string.Join("\n", _operations.ConvertAll(x => x.Verb + " " + x.Uri));

        public class TransactionResult : ITransactionResult
        {
            public object Context { get; set; }
            public int Index { get; set; }
            public string Result { get; set; }
            public HttpStatusCode StatusCode { get; set; }
            public string Uri { get; set; }
            public string Verb { get; set; }
        }

        public class RestTransactionResponse : RestResponse, IRestTransactionResponse
        {
            public List<ITransactionResult> TransactionResult { get; } = new List<ITransactionResult>();
        }
    }
}
