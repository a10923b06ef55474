/*
 * Turns a REST response into a short message for the user through a replaceable extractor. A logon
 * result takes priority. Otherwise a transport failure, meaning any WebExceptionStatus other than
 * Success, is described, and only a request that completed is described by its HTTP status.
 */
using System.Net;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Mobile.Client
{
    public static class StatusCodeExtensions
    {
        public static string ExtractErrorMessage(this IRestResponse restResponse)
        {
            if (!string.IsNullOrEmpty(restResponse.LogonResult))
            {
                // Every call goes through the null-conditional Extractor, so if it is set to null
                // every call here returns null.
                return Extractor?.InterpretLogonResult(restResponse.LogonResult);
            }

            return restResponse.WebExceptionStatus == WebExceptionStatus.Success ? Extractor?.Extract(restResponse.StatusCode) : Extractor?.Extract(restResponse.WebExceptionStatus);
        }

        /// <summary>
        /// This is one static property read by all callers, so replacing it changes the messages
        /// for the whole process.
        /// </summary>
        public static IStatusCodeMessageExtractor Extractor
        {
            get;
            set;
        } = new BasicStatusCodeMessageExtractor();

        private class BasicStatusCodeMessageExtractor : IStatusCodeMessageExtractor
        {
            /// <summary>
            /// Logon results not listed come back unchanged, so a new server value shows as its raw
            /// string.
            /// </summary>
            public string InterpretLogonResult(string logonResult)
            {
                switch (logonResult)
                {
                    case "DisallowedBySchedule":
                        return "Disallowed by schedule";
                    case "LicenseError":
                        return "Operation forbiden by license";
                    case "Failure":
                        return "Failure";
                    case "InsufficientPrivileges":
                        return "Insuficient privileges";
                    case "InvalidCredentials":
                        return "Invalid credentials";
                    case "PasswordExpired":
                        return "Password expired. Contact your administrator";
                    case "UserAccountDisabledOrLocked":
                        return "User account disabled or locked. Contact your administrator";
                }

                return logonResult;
            }

            public string Extract(HttpStatusCode code)
            {
                // Codes not listed fall back to the enum name: 409, for example, gives "Conflict".
                // The two timeout codes share the text used for WebExceptionStatus.Timeout, and
                // Unauthorized shares the text of the InvalidCredentials logon result.
                switch (code)
                {
                    case HttpStatusCode.OK:
                        return "Success";
                    case HttpStatusCode.RequestTimeout:
                    case HttpStatusCode.GatewayTimeout:
                        return "Server not responding in time";
                    case HttpStatusCode.Unauthorized:
                        return "Invalid credentials";
                    case HttpStatusCode.Forbidden:
                        return "Access restricted";
                    case HttpStatusCode.ServiceUnavailable:
                        return "Service unavailable";
                    case HttpStatusCode.InternalServerError:
                        return "Unknown server error";
                    case HttpStatusCode.NotFound:
                        return "Server reachable but mobile server not available";
                }

                return code.ToString();
            }

            public string Extract(WebExceptionStatus code)
            {
                // Name resolution and connect failures both map to "Host unreachable". Statuses
                // not listed, such as SendFailure, show as their enum name.
                switch (code)
                {
                    case WebExceptionStatus.Success:
                        return "Success";
                    case WebExceptionStatus.Timeout:
                        return "Server not responding in time";
                    case WebExceptionStatus.TrustFailure:
                        return "Server not trusted";
                    case WebExceptionStatus.NameResolutionFailure:
                    case WebExceptionStatus.ConnectFailure:
                        return "Host unreachable";
                    case WebExceptionStatus.ConnectionClosed:
                        return "Connection closed";
                    case WebExceptionStatus.RequestCanceled:
                        return "Request cancelled";
                }

                return code.ToString();
            }
        }
    }
}
