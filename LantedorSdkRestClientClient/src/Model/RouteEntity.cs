#pragma warning disable 1591

using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Class RouteEntity. Represents a Route (RouteEntity) in the Lantedor.Sdk.Rest.Client.Client.Model namespace.
    /// </summary>
    /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Model.Entity" />
    /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Interfaces.IRouteEntity" />
    [EntityType("Routes", typeof(IRouteEntity), typeof(RouteEntity))]
    public class RouteEntity : Entity, IRouteEntity
    {
        /// <summary>
        /// Gets the detected transports from 1 to 2 field for the Route.
        /// </summary>
        [Field("DetectedTransportsFrom1To2")]
        [FieldValidFlags(1024u)]
        public string DetectedTransportsFrom1To2
        {
            // Read-only with valid flag 1024, unlike the writable fields below, which use flag 2.
            get { return GetField("DetectedTransportsFrom1To2"); }
        }
    
        /// <summary>
        /// Gets the detected transports from 2 to 1 field for the Route.
        /// </summary>
        [Field("DetectedTransportsFrom2To1")]
        [FieldValidFlags(1024u)]
        public string DetectedTransportsFrom2To1
        {
            get { return GetField("DetectedTransportsFrom2To1"); }
        }
    
        /// <summary>
        /// Gets or sets the end point 1 field for the Route.
        /// Defines the route endpoint to which the targeted file is sent.
        /// </summary>
        [Field("EndPoint1")]
        [FieldValidFlags(2u)]
        public Guid EndPoint1
        {
            // EndPoint1 and EndPoint2 are separate guids; the 1To2 and 2To1 fields depend on which
            // endpoint is stored in which slot.
            get { return GetField<Guid>("EndPoint1"); }
            set { this.SetField(value, "EndPoint1"); }
        }

        /// <summary>
        /// Gets or sets the end point 2 field for the Route.
        /// Defines the route endpoint that receives the file sent transported from the start point.
        /// </summary>
        [Field("EndPoint2")]
        [FieldValidFlags(2u)]
        public Guid EndPoint2
        {
            get { return GetField<Guid>("EndPoint2"); }
            set { this.SetField(value, "EndPoint2"); }
        }
    
        /// <summary>
        /// Gets or sets the supported transports field for the Route.
        /// </summary>
        [Field("SupportedTransports")]
        [FieldValidFlags(2u)]
        public string SupportedTransports
        {
            // The transport list is kept as one string, not as a parsed collection.
            get { return GetField("SupportedTransports"); }
            set { this.SetField(value, "SupportedTransports"); }
        }

        /// <summary>
        /// Gets or sets the use private address from 1 to 2 field for the Route.
        /// </summary>
        [Field("UsePrivateAddressFrom1To2")]
        [FieldValidFlags(2u)]
        public bool UsePrivateAddressFrom1To2
        {
            // Each direction has its own flag, so the two may differ.
            get { return GetField<bool>("UsePrivateAddressFrom1To2"); }
            set { this.SetField(value, "UsePrivateAddressFrom1To2"); }
        }

        /// <summary>
        /// Gets or sets the use private address from 2 to 1 field for the Route.
        /// </summary>
        [Field("UsePrivateAddressFrom2To1")]
        [FieldValidFlags(2u)]
        public bool UsePrivateAddressFrom2To1
        {
            get { return GetField<bool>("UsePrivateAddressFrom2To1"); }
            set { this.SetField(value, "UsePrivateAddressFrom2To1"); }
        }
    
        /// <summary>
        /// Default constructor for Route
        /// </summary>
        public RouteEntity() : base("Routes")
        {
        }

        /// <summary>
        /// Constructor for Route from base Entity
        /// </summary>
        /// <param name="source">Entity to copy information from</param>
        public RouteEntity(IEntity source) : base(source)
        {
        }
    }
}
