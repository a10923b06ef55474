using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Connection;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    /// <summary>
    /// Extension methods for web requests and responses.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Gets an http response with cancellation.
        /// </summary>
        public static async Task<HttpWebResponse> GetResponseAsync(this HttpWebRequest request, CancellationToken ct)
        {
            // The linked source is cancelled whenever ct is, and it is never cancelled on its own
            // here, so the Timeout branch only follows a user cancel that was already reported as
            // Canceled.
            using (var timeoutTokenSource = CancellationTokenSource.CreateLinkedTokenSource(ct))
            {

                var timeoutToken = timeoutTokenSource.Token;

                var timeoutRegistration = timeoutToken
                    .Register(request.Abort);

                // Both registrations abort the request, which makes the pending call fail with a
                // WebException caught below.
                var userTokenRegistration = ct.Register(request.Abort);

                try
                {
                    var response = await request.GetResponseAsync();

                    return (HttpWebResponse)response;
                }
                catch (WebException)
                {
                    // User cancellation is checked first so it is reported as RequestCanceled, not
                    // Timeout.
                    if (ct.IsCancellationRequested)
                    {
                        throw new WebException("Canceled", WebExceptionStatus.RequestCanceled);
                    }

                    if (timeoutToken.IsCancellationRequested)
                    {
                        throw new WebException("Timeout", WebExceptionStatus.Timeout);
                    }

                    // Any other failure rethrows with its original status and stack.
                    throw;
                }
                finally
                {
                    // Registrations are removed so a later cancel cannot abort a request that has
                    // already finished.
                    userTokenRegistration.Dispose();
                    timeoutRegistration.Dispose();
                }
            }
        }

        /// <summary>
        /// Checks to see if the web exception indicates that the server is down.
        /// </summary>
        public static bool IsConnectionRelated(this WebExceptionStatus status)
        {
            // Timeout counts as connection-related along with socket-level failures; protocol
            // errors do not.
            return status == WebExceptionStatus.ReceiveFailure
                   || status == WebExceptionStatus.ConnectFailure
                   || status == WebExceptionStatus.ConnectionClosed
                   || status == WebExceptionStatus.Timeout;
        }

        /// <summary>
        /// Check the response to see if the server is rejecting the call because the client does not have enough permissions.
        /// </summary>
        /// <param name="response">The REST response to validate.</param>
        /// <returns><see langword="true"/> if security issue, <see langword="false"/> otherwise.</returns>
        public static bool IsSecurityLevelRestricted(this RestResponse response)
        {
            if (response.StatusCode == HttpStatusCode.Forbidden)
            {
                // A 403 with an empty body is treated as not a security-level rejection.
                if (!string.IsNullOrEmpty(response.Body))
                {
                    // A 403 body that is not JSON makes JObject.Parse throw instead of returning
                    // false.
                    JObject body = JObject.Parse(response.Body);
                    var logonResult = body.SelectStringToken("LogonResult");

                    return logonResult == "InsufficientSecurityLevel";
                }
            }

            return false;
        }
    }
}
