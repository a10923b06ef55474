/*
 * Calls the "v2/DirectoryAuth" endpoint to fetch authentication-provider settings and the list of
 * discoverable providers. Each method sends a GET through ExecuteRequestAsync, awaits it, and
 * converts the response with Get<T> into AuthInfo or a list of WebAuthInfo. The nested types are
 * FieldObjects whose properties pass their JSON key explicitly, so property names and keys are
 * kept in step by hand.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Represents a directory Auth object.
    /// </summary>
    public class DirectoryAuth : RestObject
    {
        /// <summary>
        /// Overrides CanGet : not available for json deserializing.
        /// </summary>
        public override bool CanGet => false;

        /// <summary>
        /// Overrides CanExecuteRelations : available for json deserializing.
        /// </summary>
        public override bool CanExecuteRelations => true;

        public DirectoryAuth() : base("v2/DirectoryAuth")
        {
        }

        public async Task<AuthInfo> GetProviderInfoAsync(string providerId, string applicationType, Guid roleGuid, Guid serverGuid, string roleTag)
        {
            // The relative path starts with "?", so it carries only query parameters.
            // Interpolation formats each Guid in its default hyphenated form of 8-4-4-4-12 hex
            // digits, and the string arguments are inserted exactly as given.
            var response = await ExecuteRequestAsync($"?Provider={providerId}&AppType={applicationType}&Role={roleGuid}&Server={serverGuid}&Tag={roleTag}", "GET");
            return response.Get<AuthInfo>();
        }

        public async Task<List<WebAuthInfo>> GetDiscoveryAsync()
        {
            // Unlike the provider call, this path is a plain segment, "discovery", with no query
            // string, and the result is a list rather than a single object.
            var response = await ExecuteRequestAsync("discovery", "GET");
            return response.Get<List<WebAuthInfo>>();
        }

        /// <summary>
        /// Represents the sign-in settings of an authentication provider.
        /// </summary>
        public class AuthInfo : FieldObject
        {

            public string Authority
            {
                get => GetField("Authority");
                set => SetField("Authority", value);
            }
            public string ClientId
            {
                get => GetField("ClientId");
                set => SetField("ClientId", value);
            }
            public string ClientSecret
            {
                get => GetField("ClientSecret");
                set => SetField("ClientSecret", value);
            }
            public string Scope
            {
                get => GetField("Scope");
                set => SetField("Scope", value);
            }
        }

        /// <summary>
        /// Represents a discovered web authentication provider.
        /// </summary>
        public class WebAuthInfo : FieldObject
        {

            public string DisplayName
            {
                get => GetField("DisplayName");
                set => SetField("DisplayName", value);
            }
            public string Id
            {
                get => GetField("Id");
                set => SetField("Id", value);
            }
        }

    }
}
