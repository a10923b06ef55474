namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// The Saml2RoleEntityFields
    /// </summary>
    public class Saml2RoleEntityFields : SingleSignOnAuthenticationRoleEntityFields
    {
        /// <summary> The ClientCertificateStoreField </summary>
        public const string ClientCertificateStoreField = "ClientCertificateStore";

        /// <summary> The ClientCertificateThumbprintField </summary>
        public const string ClientCertificateThumbprintField = "ClientCertificateThumbprint";

        /// <summary> The MetadataUrlField </summary>
        public const string MetadataUrlField = "MetadataUrl";

        /// <summary> The RedirectUrlField </summary>
        public const string RedirectUrlField = "RedirectUrl";

        /// <summary> The SubtypeGuidField </summary>
        public const string SubtypeGuidField = "SubtypeGuid";

        /// <summary> The UseArtifactResolutionField </summary>
        public const string UseArtifactResolutionField = "UseArtifactResolution";
        /// <summary>
        /// Constructor
        /// </summary>
        public Saml2RoleEntityFields()
        { }

    }
}
