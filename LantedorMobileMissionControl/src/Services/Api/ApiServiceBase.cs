/*
 * Shared plumbing for REST services that call the incident API through the security client's role
 * manager. BuildAndExecuteRequest is the single entry point for each call. It checks the session,
 * adds the bearer and optional client headers, sends the request, and turns a non-success reply
 * into a logged message, usually also shown as a toast, plus a null result. FetchAll pages through
 * a list by calling it with growing offsets, and DeserializeListResult unpacks each page.
 * Subclasses supply Endpoint and may override Limit and ClientId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.MissionControl.Exceptions;
using Lantedor.Mobile.MissionControl.Models;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Connection;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Lantedor.Mobile.MissionControl.Services.Api
{
    internal abstract class ApiServiceBase
    {
        private readonly IToastMessageService _toastMessageService;
        /// <summary>
        /// Non-standard HTTP status for the license-exceeded case. It is matched as a status code
        /// in HandleInvalidResponse and as text inside 500 bodies in HandleInternalError.
        /// </summary>
        private const int LicenseExceededStatusCode = 460;

        protected abstract string Endpoint { get; }

        /// <summary>
        /// FetchAll advances the offset by this value, so the limit in the query passed to it must
        /// equal Limit, or pages overlap or leave gaps.
        /// </summary>
        protected virtual int Limit { get; } = 99;

        /// <summary>
        /// Sent as a ClientId header only when it is not Guid.Empty. The base getter has no
        /// initializer, so it stays empty unless a subclass overrides it.
        /// </summary>
        public virtual Guid ClientId { get; }

        protected IWorkspaceSecurityCenterClient ScClient { get; }

        protected ApiServiceBase(IWorkspaceSecurityCenterClient scClient, IToastMessageService toastMessageService)
        {
            ScClient = scClient;
            _toastMessageService = toastMessageService;
        }

        /// <summary>
        /// Fetches pages until the offset reaches the server's total. The request must already hold
        /// a query string, because RequestOffset appends with '&amp;'. Example with Limit 99 and a
        /// total of 250: offsets 0, 99 and 198 are fetched, then 297 ends the loop. A failed page
        /// stops the loop and returns what was collected so far.
        /// </summary>
        protected async Task<IList<T>> FetchAll<T>(string request)
        {
            var allElements = new List<T>();

            var currentOffset = 0;

            int totalResultCount;

            do
            {
                var response = await BuildAndExecuteRequest("GET", RequestOffset(request, currentOffset));

                if (response == null)
                {
                    break;
                }
                var (typeResult, count) = DeserializeListResult<T>(response.Body);
                totalResultCount = count;

                allElements.AddRange(typeResult);
                currentOffset += Limit;
            } while (currentOffset < totalResultCount);

            return allElements.ToList();
        }

        /// <summary>
        /// Returns null without throwing when the role manager or token is missing or the reply is
        /// not a success. The exception is a 460 reply to a GET, which throws
        /// MCLicenseExceededException out through here. silent suppresses only the toast, not the
        /// logging or that throw.
        /// </summary>
        protected async Task<IRestResponse> BuildAndExecuteRequest(string method, string url, string content = null, bool silent = false)
        {
            if (ScClient?.RoleManager == null || string.IsNullOrEmpty(ScClient?.CurrentToken))
            {
                Application.Current.Trace("Error", $"Role not ready. Unable to send request {url}.");
                return null;
            }

            var request = new Sdk.Rest.Client.Client.Manager.RoleManager.ExecuteRequest
            {
                RoleType = Module.IncidentManagerGuid,
                Url = url,
                Method = method
            };
            if (content != null)
                request.Content = content;

            // The second space-separated part of CurrentToken is sent, so the token must look like
            // a scheme, a space and the token. For example, 'Bearer abc' sends 'abc'.
            request.Headers.Add("Authorization", $"Bearer {ScClient.CurrentToken.Split(' ')[1]}");
            if (ClientId != Guid.Empty)
                request.Headers.Add("ClientId", ClientId.ToString());

            var response = await ScClient.RoleManager.ExecuteApiRequestAsync(request) as RestResponse;

            if (!response.IsSuccessStatusCode())
            {
                HandleInvalidResponse(method, url, response, silent);
                return null;
            }
            return response;
        }

        /// <summary>
        /// Malformed JSON is logged and yields default(T), which is null for reference types.
        /// </summary>
        protected T DeserializeObject<T>(string content)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(content);
            }
            catch (JsonException e)
            {
                Application.Current.Trace("Error", $"Unable to deserialize object type {typeof(T)}.", e);
                return default(T);
            }
        }

        /// <summary>
        /// Null content or unparsable JSON gives an empty list. A missing total gives 0, which ends
        /// FetchAll's loop.
        /// </summary>
        protected (IList<T>, int) DeserializeListResult<T>(string content)
        {
            if (content == null) return (Array.Empty<T>(), 0);
            var fetchResult = DeserializeObject<ListResult<T>>(content);
            return (fetchResult?.Results ?? Array.Empty<T>(), fetchResult?.TotalResultsCount ?? 0);
        }

        protected string RequestOffset(string request, int offset) => $"{request}&offset={offset}";

        /// <summary>
        /// Starts the message with the generic failure text and adds a reason by status code. Codes
        /// without a case keep only the generic text. The 404 reason is added only when the body
        /// did not parse as error details.
        /// </summary>
        private void HandleInvalidResponse(string method, string url, IRestResponse response, bool silent = false)
        {
            var errorDetail = DeserializeObject<SingleErrorDetails>(response.Body);
            Application.Current.Trace("Error", $"Request {url} returned {response.StatusCode} status code.", errorDetail?.Details ?? response.Body);

            var exceptionMessage = ResourcesProvider.GetString("STE_LABEL_OPERATION_FAILED") + "\r\n";

            switch (response.StatusCode)
            {
                case System.Net.HttpStatusCode.Forbidden:
                    exceptionMessage += ResourcesProvider.GetString("STR_INSUFFICIENT_PRIVILEGES");
                    break;
                case System.Net.HttpStatusCode.BadRequest:
                    exceptionMessage += ResourcesProvider.GetString("STE_MESSAGE_ERROR_INCIDENT_COMMAND_BAD_REQUEST");
                    break;
                case System.Net.HttpStatusCode.NotFound:
                    if (errorDetail == null) exceptionMessage += ResourcesProvider.GetString("STR_SERVER_NOT_RESPONDING");
                    break;
                // new status code we added for license exceeded exception
                case (System.Net.HttpStatusCode)LicenseExceededStatusCode:
                    // A GET throws here, which also skips the toast. A POST gets the unavailable
                    // and maximum-users text, and other methods get the privileges text.
                    exceptionMessage += method switch
                    {
                        "GET" => throw new MCLicenseExceededException(),
                        "POST" => ResourcesProvider.GetString("STE_LABEL_INCIDENT_UNAVAILABLE") + " " +
                                  ResourcesProvider.GetString("STE_LABEL_MAXIMUM_USER_REACHED"),
                        _ => ResourcesProvider.GetString("STR_INSUFFICIENT_PRIVILEGES") ?? ""
                    };
                    break;
                case System.Net.HttpStatusCode.InternalServerError:
                    exceptionMessage += HandleInternalError(method, response);
                    break;
            }

            if (!silent)
                _toastMessageService.DisplayLongToast(exceptionMessage);
        }

        /// <summary>
        /// Servers older than 5.10 always map to 'not responding'. Newer servers are checked for
        /// the substrings 400, 403 and 460 in that order, and the first match wins. For example, a
        /// body containing both '403' and '460' yields the privileges text.
        /// </summary>
        private string HandleInternalError(string method, IRestResponse response)
        {
            if (ScClient.SecurityCenterVersion < new Version(5, 10))
                return ResourcesProvider.GetString("STR_SERVER_NOT_RESPONDING") ?? "";
            else if (response.Body.Contains("400"))
                return ResourcesProvider.GetString("STE_MESSAGE_ERROR_INCIDENT_COMMAND_BAD_REQUEST") ?? "";
            else if (response.Body.Contains("403"))
                return ResourcesProvider.GetString("STR_INSUFFICIENT_PRIVILEGES") ?? "";
            else if (response.Body.Contains($"{LicenseExceededStatusCode}"))
                return method switch
                {
                    "GET" => throw new MCLicenseExceededException(),
                    "POST" => ResourcesProvider.GetString("STE_LABEL_INCIDENT_UNAVAILABLE") + " " +
                              ResourcesProvider.GetString("STE_LABEL_MAXIMUM_USER_REACHED"),
                    _ => ResourcesProvider.GetString("STR_INSUFFICIENT_PRIVILEGES") ?? ""
                };
            else
                return ResourcesProvider.GetString("STR_SERVER_NOT_RESPONDING") ?? "";
        }
    }
}
