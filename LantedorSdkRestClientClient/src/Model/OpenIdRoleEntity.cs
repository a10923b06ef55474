namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    using System.Collections.Generic;
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Interfaces;
    using System;

    /// <summary>
    ///     Represents an Open ID, Identity Server or OAuth2 role entity.
    /// </summary>
    public class OpenIdRoleEntity : SingleSignOnAuthenticationRoleEntity, IOpenIdRoleEntity
    {
        /// <summary>
        ///     Gets or sets the custom JSON web key set document that will be used for verify token signatures.
        /// </summary>
        [Field]
        public string CustomJsonWebKeySetDocument
        {
            get
            {
                // Holds the key set document itself rather than a location, and is used to verify
                // token signatures.
                return GetField();
            }

            set
            {
                SetField(value);
            }
        }

        /// <summary>
        ///     Gets or sets the value specifies the expected audience for validating tokens.
        /// </summary>   
        [Field]
        public string ExpectedAudience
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
        ///     Gets or sets the value specifies additional scopes to request from the identity provider.
        /// </summary>
        [Field]
        public IList<string> ExtraScopes
        {
            get
            {
                // The list comes from the field array helper, so assign a whole new list through
                // the setter to change the stored scopes.
                return GetFieldArray<string>();
            }

            set
            {
                SetFieldArray(value);
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether claims should be collected from the access token.
        /// </summary>
        [Field]
        public bool GetClaimsFromAccessToken
        {
            get
            {
                // Reads through the typed field helper, so an unset field comes back as whatever
                // the base class yields for bool.
                return GetField<bool>();
            }

            set
            {
                SetField(value);
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether claims should be collected from the OpenID Connect userinfo endpoint.
        /// </summary>
        [Field]
        public bool GetClaimsFromUserInfoEndpoint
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
        ///     Gets or sets a value indicating whether the client credentials are
        ///     required during token redemption.
        /// </summary>
        [Field]
        public bool IsConfidentialClient
        {
            get
            {
                // When true, token redemption needs the client credentials, so the client ID set
                // on the base class must match the provider's registration.
                return GetField<bool>();
            }

            set
            {
                SetField(value);
            }
        }

        /// <summary>
        ///     Gets or sets the override provider kind.
        /// </summary>
        [Field]
        public string ProviderKindOverride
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
        ///     The value is used for passive role types.
        /// </summary>
        [Field]
        public string RedirectUrl
        {
            get
            {
                // Only used for passive role types, and must equal the return URL registered with
                // the identity provider.
                return GetField();
            }

            set
            {
                SetField(value);
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether [request offline access].
        /// </summary>
        /// <value>
        ///     <c>true</c> if [request offline access]; otherwise, <c>false</c>.
        /// </value>
        [Field]
        public bool RequestOfflineAccess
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
        ///     Gets or sets the resource identifier field value.
        /// </summary>
        [Field]
        public string ResourceId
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
        ///     Gets the identity provider type (sub type GUID).
        /// </summary>
        [Field]
        public Guid SubtypeGuid
        {
            // Read-only here: the subtype GUID identifies the provider type and can't be set
            // through this class.
            get
            {
                return GetField<Guid>();
            }
        }

        /// <summary>
        /// Creates an empty entity with no source; fields are read and written through the base
        /// field accessors.
        /// </summary>
        public OpenIdRoleEntity() : base()
        {
        }

        /// <summary>
        /// Wraps an existing entity so that every typed property below reads and writes that
        /// entity's fields.
        /// </summary>
        public OpenIdRoleEntity(IEntity source) : base(source)
        {
        }
    }
}
