/*
 * Records how one ping reached a single server, identified by ServerId. It holds a delay, an
 * overall success flag and a failure reason. For TCP and HTTP it keeps both a supported flag and a
 * successful flag, and it also stores the authentication scheme and its outcome.
 */
#pragma warning disable 1591
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Queries;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// Supported by: LogServer, Metadata
    /// </summary>
    public interface IPingSubResult : IFieldObject
    {
        string AuthenticationScheme
        {
            get;
            set;
        }

        bool AuthenticationSuccesful
        {
            get;
            set;
        }

        /// <summary>
        /// The transport flags come in pairs, so a transport can be marked supported while its
        /// connection flag is false.
        /// </summary>
        bool HttpConnectionSuccessful
        {
            get;
            set;
        }

        bool HttpSupported
        {
            get;
            set;
        }

        /// <summary>
        /// PingDelay is an int, and no unit is stated in this interface.
        /// </summary>
        int PingDelay
        {
            get;
            set;
        }

        string PingFailureReason
        {
            get;
            set;
        }

        bool PingSuccessful
        {
            get;
            set;
        }

        Guid ServerId
        {
            get;
            set;
        }

        /// <summary>
        /// TcpConnectionEndPoint is held as a plain string, not as a parsed endpoint type.
        /// </summary>
        string TcpConnectionEndPoint
        {
            get;
            set;
        }

        bool TcpConnectionSuccessful
        {
            get;
            set;
        }

        bool TcpSupported
        {
            get;
            set;
        }
    }
}
