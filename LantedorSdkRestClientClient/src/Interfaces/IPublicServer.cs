/*
 * Links a server Guid to a public endpoint string and an IsProxy flag. GetPublicServersAsync on
 * INetworkEntity returns these in an ObservableCollection.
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
    public interface IPublicServer : IFieldObject
    {
        Guid ServerId
        {
            get;
            set;
        }

        /// <summary>
        /// PublicEndPoint is a plain string, so this interface does not check its format.
        /// </summary>
        string PublicEndPoint
        {
            get;
            set;
        }

        bool IsProxy
        {
            get;
            set;
        }
    }
}
