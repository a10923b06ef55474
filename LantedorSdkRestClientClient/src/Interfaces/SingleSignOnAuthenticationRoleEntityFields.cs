namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// The SingleSignOnAuthenticationRoleEntityFields
    /// </summary>
    public class SingleSignOnAuthenticationRoleEntityFields : AuthenticationRoleEntityFields
    {
        /// <summary> The AcceptedDomainNamesField </summary>
        public const string AcceptedDomainNamesField = "AcceptedDomainNames";

        /// <summary> The ClaimsBasedUserPartitionModeField </summary>
        public const string ClaimsBasedUserPartitionModeField = "ClaimsBasedUserPartitionMode";

        /// <summary> The ClientIdField </summary>
        public const string ClientIdField = "ClientId";

        /// <summary> The CustomMetadataDocumentField </summary>
        public const string CustomMetadataDocumentField = "CustomMetadataDocument";

        /// <summary> The DisplayIconFileField </summary>
        public const string DisplayIconFileField = "DisplayIconFile";

        /// <summary> The FriendlyDisplayNameField </summary>
        public const string FriendlyDisplayNameField = "FriendlyDisplayName";

        /// <summary> The GroupClaimTypeField </summary>
        public const string GroupClaimTypeField = "GroupClaimType";

        /// <summary> The GroupNamesFormatField </summary>
        public const string GroupNamesFormatField = "GroupNamesFormat";

        /// <summary> The IdentityProviderNameField </summary>
        public const string IdentityProviderNameField = "IdentityProviderName";

        /// <summary> The IssuerNameField </summary>
        public const string IssuerNameField = "IssuerName";

        /// <summary> The SuggestedBrowserRenderHeightField </summary>
        public const string SuggestedBrowserRenderHeightField = "SuggestedBrowserRenderHeight";

        /// <summary> The SuggestedBrowserRenderWidthField </summary>
        public const string SuggestedBrowserRenderWidthField = "SuggestedBrowserRenderWidth";

        /// <summary> The TokenValidityMillisecondsToleranceField </summary>
        public const string TokenValidityMillisecondsToleranceField = "TokenValidityMillisecondsTolerance";

        /// <summary> The UserExternalIdFieldField </summary>
        public const string UserExternalIdFieldField = "UserExternalIdField";

        /// <summary> The UsernameClaimTypeField </summary>
        public const string UsernameClaimTypeField = "UsernameClaimType";

        /// <summary> The UsernameFormatField </summary>
        public const string UsernameFormatField = "UsernameFormat";
        /// <summary>
        /// Constructor
        /// </summary>
        public SingleSignOnAuthenticationRoleEntityFields()
        { }

    }
}
