namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Interfaces;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    ///     Represents the single sign on authentication role class.
    /// </summary>
    public class SingleSignOnAuthenticationRoleEntity : AuthenticationRoleEntity, ISingleSignOnAuthenticationRoleEntity
    {
        /// <summary>
        ///     Gets or sets the collection of accepted domain names.
        /// </summary>
        [Field]
        public IList<string> AcceptedDomainNames
        {
            get
            {
                // A copy comes from the field array helper, so replace the whole list through the
                // setter to change the accepted domains.
                return GetFieldArray<string>();
            }

            set
            {
                SetFieldArray(value);
            }
        }

        /// <summary>
        ///     Gets or sets the partition mode to create and restore profiles.
        /// </summary>
        [Field]
        public string ClaimsBasedUserPartitionMode
        {
            get
            {
                // Stored as a free-form string, so the accepted partition mode names are not
                // checked here.
                return GetField();
            }

            set
            {
                SetField(value);
            }
        }

        /// <summary>
        ///     Gets or sets the client ID.
        /// </summary>
        [Field]
        public string ClientId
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
        ///     Gets or sets the custom service provider metadata.
        /// </summary>
        [Field]
        public string CustomMetadataDocument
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
        ///     Gets or sets a binary entity defining the identity provider's login button icon.
        /// </summary>
        [Field]
        public Guid DisplayIconFile
        {
            get
            {
                // Stores the Guid of a separate binary entity rather than the icon bytes;
                // Guid.Empty means no icon is linked.
                return GetField<Guid>();
            }

            set
            {
                SetField(value);
            }
        }

        /// <summary>
        ///     Gets or sets a friendly name which is used to identify the identity provider on the login page.
        /// </summary>
        [Field]
        public string FriendlyDisplayName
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
        ///     Gets or sets the claim type for group names.
        /// </summary>
        [Field]
        public string GroupClaimType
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
        ///     Gets or sets the group name format ({0} will be replaced by the value of the group claim).
        /// </summary>
        [Field]
        public string GroupNamesFormat
        {
            get
            {
                // The format must keep a {0} placeholder for the group claim value; for example,
                // "sso-{0}" with claim "admins" gives "sso-admins".
                return GetField();
            }

            set
            {
                SetField(value);
            }
        }

        /// <summary>
        ///     Gets or sets the identity provider name.
        /// </summary>
        [Field]
        public string IdentityProviderName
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
        ///     Gets or sets the issuer name.
        /// </summary>
        [Field]
        public string IssuerName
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
        ///     Gets or sets the suggested browser render height.
        /// </summary>
        [Field]
        public int SuggestedBrowserRenderHeight
        {
            get
            {
                // Only a suggested render height in pixels, not an enforced limit.
                return GetField<int>();
            }

            set
            {
                SetField(value);
            }
        }

        /// <summary>
        ///     Gets or sets the suggested browser render width.
        /// </summary>
        [Field]
        public int SuggestedBrowserRenderWidth
        {
            get
            {
                return GetField<int>();
            }

            set
            {
                SetField(value);
            }
        }

        /// <summary>
        ///     Gets or sets the token validity tolerance in milliseconds.
        /// </summary>
        [Field]
        public int TokenValidityMillisecondsTolerance
        {
            get
            {
                // In milliseconds, not seconds: a value of 30000 allows 30 seconds of clock skew.
                return GetField<int>();
            }

            set
            {
                SetField(value);
            }
        }

        /// <summary>
        ///     Gets or sets the claim type name that will be used for matching with user external IDs.
        /// </summary>
        [Field]
        public string UserExternalIdField
        {
            get
            {
                // Names the claim type whose value is matched against user external IDs, not the
                // ID value itself.
                return GetField();
            }

            set
            {
                SetField(value);
            }
        }

        /// <summary>
        ///     Gets or sets the claim type for mapping the username from SAML 2.0 authentication statements.
        /// </summary>
        [Field]
        public string UsernameClaimType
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
        ///     Gets or sets the username format ({0} will be replaced by the value of the username claim).
        /// </summary>
        [Field]
        public string UsernameFormat
        {
            get
            {
                // The format must keep a {0} placeholder for the username claim value; for
                // example, "{0}@corp" with claim "jdoe" gives "jdoe@corp".
                return GetField();
            }

            set
            {
                SetField(value);
            }
        }

        /// <summary>
        /// A nested field object for one custom query parameter; it is distinct from
        /// System.Collections.Generic.KeyValuePair, so qualify the name wherever both are in scope.
        /// </summary>
        public class KeyValuePair : FieldObject, IKeyValuePair
        {
            /// <summary>
            ///     Gets or sets the value of key.
            /// </summary>
            [Field]
            public string Key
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
            ///     Gets or sets the value of value.
            /// </summary>
            [Field]
            public string Value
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

            public override void InitializeAllFields()
            {
                // The base fields are initialized first, so the empty defaults below are applied
                // on top of them.
                base.InitializeAllFields();
                // Key and Value start as empty strings rather than null, so a new pair has both
                // fields present when it is written.
                SetField(nameof(Key), "");
                SetField(nameof(Value), "");
            }

        }
        /// <summary>
        /// Creates an empty single sign-on role entity.
        /// </summary>
        public SingleSignOnAuthenticationRoleEntity() : base()
        {
        }

        /// <summary>
        /// Wraps an existing entity so that derived role types share these common fields.
        /// </summary>
        public SingleSignOnAuthenticationRoleEntity(IEntity source) : base(source)
        {
        }


        public Task<ObservableCollection<IKeyValuePair>> GetCustomPassiveAuthQueryParametersAsync()
        {
            // Loads the related key/value objects stored under the
            // "CustomPassiveAuthQueryParameters" field, keyed by "Id"; each item comes back as a
            // nested KeyValuePair.
            return GetFieldObjectRelationAsync<KeyValuePair, IKeyValuePair>("CustomPassiveAuthQueryParameters", "Id", false, true);
        }
    }
}
