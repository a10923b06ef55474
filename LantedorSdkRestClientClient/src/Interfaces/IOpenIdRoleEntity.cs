/*
 * Exposes an OpenID role entity's configuration as properties, each tagged with a Field attribute
 * whose string repeats the property name. It extends the single sign-on, authentication and role
 * entity interfaces, so an implementer carries their members too. Every member here is read-write
 * except SubtypeGuid, which has only a getter. Only LoginProvider is listed as supporting it.
 */
#pragma warning disable 1591
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Queries;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// Supported by: LoginProvider
    /// </summary>
    public interface IOpenIdRoleEntity : ISingleSignOnAuthenticationRoleEntity, IAuthenticationRoleEntity, IRoleEntity, IEntity, IRestObject
    {
        /// <summary>
        /// Each Field attribute string matches its property name, so keep the two in step when
        /// renaming either one.
        /// </summary>
        [Field("CustomJsonWebKeySetDocument")]
        string CustomJsonWebKeySetDocument
        {
            get;
            set;
        }

        [Field("ExpectedAudience")]
        string ExpectedAudience
        {
            get;
            set;
        }

        /// <summary>
        /// ExtraScopes is a list with one string per scope, not a single delimited string.
        /// </summary>
        [Field("ExtraScopes")]
        System.Collections.Generic.IList<string> ExtraScopes
        {
            get;
            set;
        }

        /// <summary>
        /// GetClaimsFromAccessToken and GetClaimsFromUserInfoEndpoint are separate flags, and
        /// nothing here stops both from being true or both from being false.
        /// </summary>
        [Field("GetClaimsFromAccessToken")]
        bool GetClaimsFromAccessToken
        {
            get;
            set;
        }

        [Field("GetClaimsFromUserInfoEndpoint")]
        bool GetClaimsFromUserInfoEndpoint
        {
            get;
            set;
        }

        [Field("IsConfidentialClient")]
        bool IsConfidentialClient
        {
            get;
            set;
        }

        [Field("ProviderKindOverride")]
        string ProviderKindOverride
        {
            get;
            set;
        }

        [Field("RedirectUrl")]
        string RedirectUrl
        {
            get;
            set;
        }

        [Field("RequestOfflineAccess")]
        bool RequestOfflineAccess
        {
            get;
            set;
        }

        [Field("ResourceId")]
        string ResourceId
        {
            get;
            set;
        }

        /// <summary>
        /// SubtypeGuid has no setter, so a client can read it but cannot change it through this
        /// interface.
        /// </summary>
        [Field("SubtypeGuid")]
        Guid SubtypeGuid
        {
            get;
        }
    }
}
