/*
 * Adds a success check for REST responses that treats a null response, or any status outside 200
 * to 299, as failure: 204 passes and 302 fails.
 */
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Mobile.MissionControl.Services
{
    public static class RestResponseExtension
    {
        public static bool IsSuccessStatusCode(this IRestResponse response) => response != null
                                                                              && response.StatusCode >= System.Net.HttpStatusCode.OK
                                                                              && (int)response.StatusCode <= 299;
    }
}
