/*
 * Describes one privilege: its Guid, a State string, a description and the Guids of its parent
 * privileges.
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
    public interface IPrivilege : IFieldObject
    {
        Guid Id
        {
            get;
            set;
        }

        string State
        {
            get;
            set;
        }

        string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Parents is a list of Guids, so one privilege can name several parents, or none when the
        /// list is empty.
        /// </summary>
        System.Collections.Generic.IList<Guid> Parents
        {
            get;
            set;
        }
    }
}
