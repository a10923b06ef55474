using Lantedor.Mobile.Core;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using xamarin = Xamarin.Forms;

namespace Lantedor.Mobile.Application.Helpers
{
    /// <summary>
    /// Detects servers that answer only the old mobile API.
    /// </summary>
    public static class LegacyServerSupport
    {
        /// <summary>
        /// Returns true only when a legacy endpoint answered with OK; empty input, errors and
        /// unreachable servers all give false.
        /// </summary>
        public static async Task<bool> IsConnectingToOldAppAsync(string serverAddress, CancellationToken token, Client.MobileClient mobileClient)
        {

            if (string.IsNullOrWhiteSpace(serverAddress)) return false;

            try
            {

                string directory = serverAddress;
                string directoryWithPort = string.Empty;

                if (!directory.StartsWith("https://",StringComparison.InvariantCultureIgnoreCase))
                {
                    directory = directory.Insert(0, "https://");
                }

                // The directory already contains the port so no need to add it or else an exception will occur.
                directoryWithPort = directory + (!directory.Substring("https://".Length).Contains(":") ? ":8100" : string.Empty);

                using (var restConnection = new Client.MobileRestConnection(mobileClient, Sdk.Rest.Client.Connection.RestConnection.StreamerType.SSE, directoryWithPort, null))
                {
                    try
                    {
                       
                        WebResponse response = await restConnection.ExecuteWebRequestWithRetryAsync("gscmapi/ServerApiVersion", "GET", null,
                             (request) =>
                             {
                                 request.Accept = "application/xml";
                                 // One-second timeout keeps this probe from delaying login for
                                 // long.
                                 request.Timeout = 1000;

                             }, token
                           );
                        // An OK from the old version endpoint means the server lacks the new API.
                        if(response?.ExtractHttpStatusCode() == HttpStatusCode.OK)
                        {
                            // This mean that this does not support the new API version.
                            return true;
                        }              

                        
                    }
                    catch (Sdk.Rest.Client.Connection.RestResponseException e)
                    {
                        // Only a timeout leads to the second probe; other REST errors fall through
                        // to false.
                        if (e.Response?.WebExceptionStatus == WebExceptionStatus.Timeout)
                        {
                            //Try Accessing to Admin site to be sure that the server is reachable (may be Down).
                            //This try is because even if the server can be accessed (but not the API), it will throw a timeout exception
                            try
                            {
                                // Connects to the address without the added port for the admin
                                // site probe.
                                restConnection.SetupConnection(directory, restConnection.AuthorizationHeader);

                                var response = await restConnection.ExecuteWebRequestWithRetryAsync("GSCMobileAdmin", "HEAD", null,
                                     (request) =>
                                     {
                                         request.Timeout = 1000;
                                     }, token);

                                // this mean that the server can be accessed but no the new API
                                if (response?.ExtractHttpStatusCode() == HttpStatusCode.OK)
                                {
                                    return true;
                                }
                            }
                            catch (Exception)
                            {
                                // The admin site is unreachable too, so the server is treated as
                                // down, not legacy.
                                return false;
                            }
                        }

                        
                    }
                }

            }
            catch (Exception e)
            {
                // Unexpected errors are traced and reported as not legacy.
                xamarin.Application.Current.Trace("Error while verifying if we are connecting to old app", e);
            }

            return false;
        }
    }
}
