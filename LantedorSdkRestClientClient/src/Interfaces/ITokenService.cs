using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;
using static Lantedor.Sdk.Rest.Client.Client.SecurityCenterClient;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// Generic interface for the token service
    /// </summary>
    public interface ITokenService : ISecurityCenterService
    {
        /// <summary>
        /// Raised with the user token data when a token is applied.
        /// </summary>
        event EventHandler<UserTokenData> TokenApplied;
        /// <summary>
        /// RenewTokenDelayBeforeEnd is a TimeSpan, so renewal timing is not a plain count of
        /// seconds.
        /// </summary>
        TimeSpan RenewTokenDelayBeforeEnd { get; set; }
        /// <summary>
        /// Privileges requested with the token.
        /// </summary>
        List<Guid> RequestedPrivileges { get; set; }
        string TokenApplicationType { get; set; }
        /// <summary>
        /// Token lifetime as a TimeSpan.
        /// </summary>
        TimeSpan TokenValidity { get; set; }


        /// <summary>
        /// Apply a User token with its name and password as input
        /// </summary>
        Task<UserTokenData> GetUserToken(string authentificationHeader, string applicationType);

        /// <summary>
        /// Apply a User token with specified privilege and duration as input
        /// </summary>
        Task<UserTokenData> GetUserToken(string authentificationHeader, string applicationType, List<Guid> privs, double duration);

        /// <summary>
        /// Returns an object containing source claims and results of expression evaluation
        /// </summary>
        /// <returns></returns>
        Task<TokenIdentityClaims> GetTokenIdentityClaimsAsync();

        /// <summary>
        /// Renew token using the latest update token parameters
        /// </summary>
        Task RenewTokenAsync();
    }
}
