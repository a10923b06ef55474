namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;

    using Lantedor.Sdk.Rest.Client.Attributes;

    /// <summary>
    /// Interface for the SAML2 role.
    /// </summary>
    public interface ISaml2RoleEntity : ISingleSignOnAuthenticationRoleEntity
    {
        /// <summary>
        /// Gets or sets the value of the Client certificate StoreName.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// The name of the store location where the client certificate is located.
        /// </remarks>
        [Field("ClientCertificateStore")]
        string ClientCertificateStore { get; set; }

        /// <summary>
        /// Gets or sets the value of the Client certificate Thumbprint.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// The thumbprint of the client certificate.
        /// </remarks>
        [Field("ClientCertificateThumbprint")]
        string ClientCertificateThumbprint { get; set; }

        /// <summary>
        /// Gets or sets the value of the SAML2 metadata URL.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// The URL that controls where the role metadata can be obtained.
        /// </remarks>
        [Field("MetadataUrl")]
        string MetadataUrl { get; set; }

        /// <summary>
        /// Gets or sets the value of the SAML2 redirect URL.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// The redirect URL of the role.
        /// </remarks>
        [Field("RedirectUrl")]
        string RedirectUrl { get; set; }

        /// <summary>
        /// Gets the value of the SAML2 AuthenticationRole subtype.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// The Guid of the SAML2 authentication role subtype.
        /// </remarks>
        [Field("SubtypeGuid")]
        Guid SubtypeGuid { get; }

        /// <summary>
        /// Gets or sets a value indicating whether to use the SAML2 artifact resolution.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Whether to resolve the artifacts on the client using the artifact resolution service at the identity provider
        /// , or whether to rely solely on the security token service. Can either be true, false or inherited.
        /// If unspecified, the role will fall back on the role's configuration version in order to use the proper implicit value.
        /// </remarks>
        [Field("UseArtifactResolution")]
        bool UseArtifactResolution { get; set; }
    }
}
