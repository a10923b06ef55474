/*
 * Culture and localized-string lookups against the server's REST help endpoints. The two culture
 * calls return parsed CultureInfo values and throw on a non-OK status. GetResourceAsync keeps a
 * process-wide cache keyed by resource id and then by culture. It checks the cache under a lock,
 * fetches outside the lock and stores the answer under the lock again.
 */
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Operations;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Operations
{
    /// <summary>
    /// Provides all resource related tasks
    /// </summary>
    public static class ResourceTask
    {
        /// <summary>
        /// Shared across every client passed in. The inner key is the culture string exactly as
        /// passed, so the default culture and a named culture are cached as separate entries.
        /// </summary>
        private static readonly Dictionary<int, Dictionary<string, string>> ResourceDict =
            new Dictionary<int, Dictionary<string, string>>();

        /// <summary>
        /// Get the installation langugage cultures for the system
        /// </summary>
        /// <returns></returns>
        public static async Task<CultureInfo> GetInstallationCulturesAsync(ISecurityCenterClient client)
        {
            IRestResponse response = await client.Rest.ExecuteRequestAsync("/v2/serveradmin?Fields=Language").ConfigureAwait(false);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // A locale name the runtime does not recognise makes the CultureInfo constructor
                // throw.
                var locale = response.GetFieldFromResponse<string>("Language");
                return new CultureInfo(locale);
            }

            throw new Exception("Failed to get installation cultures");
        }

   
        public static async Task<List<CultureInfo>> GetSupportedCulturesAsync(ISecurityCenterClient client, System.Threading.CancellationToken? cancellation = null)
        {
            IRestResponse response = await client.Rest.ExecuteRequestAsync("/v2/help/enumerations/supportedcultures", "GET", null, cancellation).ConfigureAwait(false);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                List<CultureInfo> result = new List<CultureInfo>();
                var cultureIds = response.GetArray();
                foreach (var id in cultureIds)
                {
                    // Each array element is read as a culture name string.
                    result.Add(new CultureInfo(id.ToObject<string>()));
                }

                return result;
            }

            throw new Exception("Failed to retreive supported cultures");
        }

        /// <summary>
        /// Get an localized resource based on its resource id and a culture
        /// </summary>
        /// <param name="resourceId">The id of the resource</param>
        /// <param name="culture">The culture</param>
        /// <param name="defaultIfNotFound">The default if the request fail</param>
        /// <returns>The resource string</returns>
        public static async Task<string> GetResourceAsync(ISecurityCenterClient client, int resourceId, string defaultIfNotFound, string culture = "", System.Threading.CancellationToken? cancellation = null)
        {
            // A null culture, client or Rest returns the default without touching the cache.
            if(culture == null || client == null || client.Rest == null)
            {
                return defaultIfNotFound;
            }


            // Check cache first
            lock (ResourceDict)
            {
                if (ResourceDict.TryGetValue(resourceId, out var entryData))
                {
                    if (entryData.TryGetValue(culture, out var stringValue))
                    {
                        return stringValue;
                    }
                }
            }

            // A non-OK status or empty value falls back to the default, and that default is
            // then cached. A failed request returns the default without caching it.
            string stringValue2 = defaultIfNotFound;

            try
            {
                string requestUrl = string.Format("/v2/help/enumerations/Resources?id={0}", resourceId);
                // With no culture given, the culture parameter is left off the request.
                if (!string.IsNullOrEmpty(culture))
                {
                    requestUrl += "&culture=" + culture;
                }

                // The request is awaited outside any lock, so two concurrent misses for the same
                // key both reach the server.
                IRestResponse response = await client.Rest.ExecuteRequestAsync(requestUrl, "GET", null, cancellation).ConfigureAwait(false);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var stringResponse = response.GetFieldFromResponse<string>("Value");

                    if (!string.IsNullOrEmpty(stringResponse))
                    {
                        stringValue2 = stringResponse;
                    }
                }
            }
            catch (OperationCanceledException) when (cancellation.HasValue && cancellation.Value.IsCancellationRequested)
            {
                // Cancellation is rethrown only when the caller's own token requested it. Any
                // other exception, including a cancellation from elsewhere, returns the default.
                throw;
            }
            catch (Exception)
            {
                return defaultIfNotFound;
            }

            // Add to the cache
            lock (ResourceDict)
            {
                if (!ResourceDict.ContainsKey(resourceId))
                {
                    ResourceDict.Add(resourceId, new Dictionary<string, string>());
                }

                // The first value stored wins. A value cached by a concurrent miss is kept, though
                // this call still returns its own value.
                if (!ResourceDict[resourceId].ContainsKey(culture))
                {
                    ResourceDict[resourceId].Add(culture, stringValue2);
                }
            }

            return stringValue2;
        }
    }
}
