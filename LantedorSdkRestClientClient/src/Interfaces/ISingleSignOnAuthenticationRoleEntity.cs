/*
 * Describes a single sign-on authentication role. It extends IAuthenticationRoleEntity with
 * Field-tagged settings for client identity, issuer, claim types, user name and group formats,
 * accepted domains and display options. Every property here has both a getter and a setter, and
 * none carries a FieldValidFlags attribute.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ISingleSignOnAuthenticationRoleEntity : IAuthenticationRoleEntity
    {
        #region Properties

        [Field("AcceptedDomainNames")]
        IList<string> AcceptedDomainNames { get; set; }

        [Field("ClaimsBasedUserPartitionMode")]
        string ClaimsBasedUserPartitionMode { get; set; }

        [Field("ClientId")]
        string ClientId { get; set; }

        [Field("CustomMetadataDocument")]
        string CustomMetadataDocument { get; set; }

        /// <summary>
        /// DisplayIconFile is held as a Guid, not as file content or a path.
        /// </summary>
        [Field("DisplayIconFile")]
        Guid DisplayIconFile { get; set; }

        [Field("FriendlyDisplayName")]
        string FriendlyDisplayName { get; set; }

        [Field("GroupClaimType")]
        string GroupClaimType { get; set; }

        [Field("GroupNamesFormat")]
        string GroupNamesFormat { get; set; }

        [Field("IdentityProviderName")]
        string IdentityProviderName { get; set; }

        [Field("IssuerName")]
        string IssuerName { get; set; }

        /// <summary>
        /// The suggested render height and width are plain ints, and this interface enforces no
        /// range on them.
        /// </summary>
        [Field("SuggestedBrowserRenderHeight")]
        int SuggestedBrowserRenderHeight { get; set; }

        [Field("SuggestedBrowserRenderWidth")]
        int SuggestedBrowserRenderWidth { get; set; }

        [Field("TokenValidityMillisecondsTolerance")]
        int TokenValidityMillisecondsTolerance { get; set; }

        [Field("UserExternalIdField")]
        string UserExternalIdField { get; set; }

        [Field("UsernameClaimType")]
        string UsernameClaimType { get; set; }

        [Field("UsernameFormat")]
        string UsernameFormat { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// The custom passive authentication query parameters are not a Field property. They are
        /// fetched asynchronously as IKeyValuePair items in an ObservableCollection.
        /// </summary>
        Task<ObservableCollection<IKeyValuePair>> GetCustomPassiveAuthQueryParametersAsync();

        #endregion
    }
}
