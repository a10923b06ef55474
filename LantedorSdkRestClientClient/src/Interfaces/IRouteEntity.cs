namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using Newtonsoft.Json.Linq;
    using Lantedor.Sdk.Rest.Client.Attributes;

    /// <summary>
    /// Interface for the RouteEntity.
    /// </summary>
    public interface IRouteEntity : IEntity
    {
        /// <summary>
        /// Gets the value of the Detected transports from Endpoint1 to Endpoint2.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Underlining transports detected on route from Endpoint1 to Endpoint2.
        /// </remarks>
        [Field("DetectedTransportsFrom1To2")]
        [FieldValidFlags(1024)]
        string DetectedTransportsFrom1To2 { get; }

        /// <summary>
        /// Gets the value of the Detected transports from Endpoint2 to Endpoint1.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Underlining transports detected on route from Endpoint2 to Endpoint1.
        /// </remarks>
        [Field("DetectedTransportsFrom2To1")]
        [FieldValidFlags(1024)]
        string DetectedTransportsFrom2To1 { get; }

        /// <summary>
        /// Gets or sets the value of the First Extremity of the route.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// One of the endpoint composing the route.
        /// </remarks>
        [Field("EndPoint1")]
        [FieldValidFlags(2)]
        Guid EndPoint1 { get; set; }

        /// <summary>
        /// Gets or sets the value of the Second Extremity of the route.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// One of the endpoint composing the route.
        /// </remarks>
        [Field("EndPoint2")]
        [FieldValidFlags(2)]
        Guid EndPoint2 { get; set; }

        /// <summary>
        /// Gets or sets the value of the The transport medium supported by both endpoints of the route.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Transport medium supported by both ends of the route.
        /// </remarks>
        [Field("SupportedTransports")]
        [FieldValidFlags(2)]
        string SupportedTransports { get; set; }

        /// <summary>
        /// Gets or sets the value of the Whether to use the route private addresss from 1 to 2.(Site / ReverseTunnelServer).
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Lets you override the site network configuration. If set to true, the route will use the site or server private address and ports to connect.
        /// </remarks>
        [Field("UsePrivateAddressFrom1To2")]
        [FieldValidFlags(2)]
        bool UsePrivateAddressFrom1To2 { get; set; }

        /// <summary>
        /// Gets or sets the value of the Whether to use the route private addresss from 2 to 1.(Site / ReverseTunnelServer).
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Lets you override the site network configuration. If set to true, the route will use the site or server private address and ports to connect.
        /// </remarks>
        [Field("UsePrivateAddressFrom2To1")]
        [FieldValidFlags(2)]
        bool UsePrivateAddressFrom2To1 { get; set; }
    }
}
