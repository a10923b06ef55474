using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    /// <summary>
    /// Http message extensions.
    /// These adsorbe differences between how http request/response messages are dealt with when run on the device vs localhost.
    /// </summary>
    public static class HttpRequestMessageExtensions
    {
        /// <summary>
        /// Extension to get a header out the request.
        /// </summary>
        public static string GetHeader(this HttpRequestMessage request, string headerName)
        {
            // A missing header yields an empty string, not null, so callers cannot tell absent
            // from empty.
            var header = string.Empty;

            if (request.Headers.TryGetValues(headerName, out IEnumerable<String> values))
            {
                if (values != null)
                {
                    // Only the first value of a repeated header is returned.
                    header = System.Linq.Enumerable.First(values);
                }
            }

            return header;
        }
    }
}
