/*
 * Describes a plugin role's configuration: a REST version, a list of agent URLs, flags for an
 * external plugin and for database support, and several strings plus one Guid for config-tool
 * content, role custom data and a namespace.
 */
#pragma warning disable 1591
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Queries;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// Supported by: not supported by any role.
    /// </summary>
    public interface IPluginRoleConfig : IFieldObject
    {
        IRestVersion Version
        {
            get;
            set;
        }

        System.Collections.Generic.IList<IAgentUrl> Urls
        {
            get;
            set;
        }

        bool ExternalPlugin
        {
            get;
            set;
        }

        string ConfigToolData
        {
            get;
            set;
        }

        string ConfigToolHtml
        {
            get;
            set;
        }

        /// <summary>
        /// ConfigToolHtmlZip is a Guid reference, not the zip content itself, and
        /// ConfigToolHtmlZipMd5 sits beside it as a separate string.
        /// </summary>
        Guid ConfigToolHtmlZip
        {
            get;
            set;
        }

        string ConfigToolHtmlZipMd5
        {
            get;
            set;
        }

        /// <summary>
        /// RoleCustomData and ConfigToolData are free-form strings, and this interface imposes no
        /// format on either.
        /// </summary>
        string RoleCustomData
        {
            get;
            set;
        }

        bool SupportDatabase
        {
            get;
            set;
        }

        string NameSpace
        {
            get;
            set;
        }
    }
}
