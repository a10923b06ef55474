namespace Lantedor.Sdk.Rest.Client.Client.Model
{

    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Interfaces;
    using System;

    /// <summary>
    ///     Represents a Saml2.0 role entity.
    /// </summary>
    public class Saml2RoleEntity : SingleSignOnAuthenticationRoleEntity, ISaml2RoleEntity
    {
        /// <summary>
        ///     Gets or sets the client certificate store name.
        /// </summary>
        [Field]
        public string ClientCertificateStore
        {
            get
            {
                return GetField();
            }

            set
            {
                SetField(value);
            }
        }

        /// <summary>
        ///     Gets or sets the thumbprint of the client certificate.
        /// </summary>
        [Field]
        public string ClientCertificateThumbprint
        {
            get
            {
                // The thumbprint and the store name in ClientCertificateStore together pick out
                // the client certificate, so they must be set as a pair.
                return GetField();
            }

            set
            {
                SetField(value);
            }
        }

        /// <summary>
        ///     Gets or sets the meta data URL.
        /// </summary>
        [Field]
        public string MetadataUrl
        {
            get
            {
                return GetField();
            }

            set
            {
                SetField(value);
            }
        }

        /// <summary>
        ///     Gets or sets the return URL that is used for registration in the identity provider.
        /// </summary>
        [Field]
        public string RedirectUrl
        {
            get
            {
                // Declared separately from the OpenID role's RedirectUrl because both classes
                // derive from the shared base, which has no such field.
                return GetField();
            }

            set
            {
                SetField(value);
            }
        }

        /// <summary>
        ///     Gets the identity provider type (sub type GUID).
        /// </summary>
        [Field]
        public Guid SubtypeGuid
        {
            get
            {
                // Read-only: the provider subtype is fixed by the entity, so no setter is offered.
                return GetField<Guid>();
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether the SAML2 identity provider supports the resolution of the authentication response .
        /// </summary>
        [Field]
        public bool UseArtifactResolution
        {
            get
            {
                return GetField<bool>();
            }

            set
            {
                SetField(value);
            }
        }

        /// <summary>
        /// Creates an empty SAML 2.0 role entity.
        /// </summary>
        public Saml2RoleEntity() : base()
        {
        }

        /// <summary>
        /// Wraps an existing entity so the SAML-specific properties map onto its fields.
        /// </summary>
        public Saml2RoleEntity(IEntity source) : base(source)
        {
        }


    }
}
