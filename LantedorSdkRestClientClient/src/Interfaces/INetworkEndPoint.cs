/*
 * A field object holding three settable lists of strings for metadata endpoints, redirect URIs and
 * logout URIs. The summary names no role that supports it. Warning 1591 is turned off because
 * these members carry no XML comments.
 */
#pragma warning disable 1591
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Queries;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// Supported by: not supported by any role.
    /// </summary>
    public interface INetworkEndPoint : IFieldObject
    {
        /// <summary>
        /// Each list is an IList of strings, so a caller can assign null, an empty list or many
        /// entries, and nothing here forbids any of them.
        /// </summary>
        System.Collections.Generic.IList<string> MetadataEndpoints
        {
            get;
            set;
        }

        System.Collections.Generic.IList<string> RedirectUris
        {
            get;
            set;
        }

        System.Collections.Generic.IList<string> LogoutUris
        {
            get;
            set;
        }
    }
}
