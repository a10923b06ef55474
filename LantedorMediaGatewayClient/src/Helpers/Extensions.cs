/*
 * Adds small helpers around HttpWebRequest: an awaitable request whose cancellation aborts it and
 * surfaces as a WebException with a cancel status, a test for connection-level failure statuses,
 * and a status-code read that accepts any WebResponse.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Media.Gateway.Client.Helpers
{
    public static class Extensions
    {
        public static async Task<HttpWebResponse> GetResponseAsync(this HttpWebRequest request, CancellationToken ct)
        {
            // The linked source is never cancelled by itself, so the timeout branch below only
            // fires if the linked source is given a timeout of its own.
            var timeoutTokenSource = CancellationTokenSource.CreateLinkedTokenSource(ct);
            var timeoutToken = timeoutTokenSource.Token;
            var timeoutRegistration = timeoutToken.Register(request.Abort, useSynchronizationContext: false);
            // Aborting the request is what makes the pending GetResponseAsync fail with a
            // WebException, which the catch below then relabels.
            var userTokenRegistration = ct.Register(request.Abort, false);

            try
            {
                var response = await request.GetResponseAsync();
                return (HttpWebResponse)response;
            }
            catch (WebException)
            {
                if (timeoutToken.IsCancellationRequested && !ct.IsCancellationRequested)
                {
                    var newResponse = new WebException("Timeout", WebExceptionStatus.Timeout);
                    throw newResponse;
                }
                // A cancelled caller token also cancels the linked token, so the timeout branch
                // above requires ct not to be cancelled and this branch reports RequestCanceled.
                if (ct.IsCancellationRequested)
                {
                    var newResponse = new WebException("Canceled", WebExceptionStatus.RequestCanceled);
                    throw newResponse;
                }

                throw;
            }
            finally
            {
                // Disposing the registrations stops a later cancellation from aborting a request
                // that has already completed.
                userTokenRegistration.Dispose();
                timeoutRegistration.Dispose();
                timeoutTokenSource.Dispose();
            }
        }

        public static bool IsConnectionRelated(this WebExceptionStatus status)
        {
            return status == WebExceptionStatus.ReceiveFailure
                || status == WebExceptionStatus.ConnectFailure
                || status == WebExceptionStatus.ConnectionClosed
                || status == WebExceptionStatus.Timeout;
        }

        public static HttpStatusCode ExtractHttpStatusCode(this WebResponse webResponse)
        {
            HttpWebResponse resp = webResponse as HttpWebResponse;
            if (resp != null)
            {
                return resp.StatusCode;
            }
            // Null or non-HTTP responses yield 500.
            return HttpStatusCode.InternalServerError;
        }
    }
}
