namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using System.Collections.ObjectModel;
    using System.Threading;
    using System.Threading.Tasks;
    using Lantedor.Sdk.Rest.Client.Attributes;

    /// <summary>
    /// An abstraction of a zone entity.
    /// </summary>
    public interface IZoneEntity : IEntity
    {
        /// <summary>
        /// Gets or sets the access control unit managing the zone.
        /// </summary>
        [Field("AccessControlUnit")]
        [FieldValidFlags(2u)]
        Guid AccessControlUnit { get; set; }

        /// <summary>
        /// Gets or sets the arming delay.
        /// </summary>
        /// <remarks>Note that the arming delay must be inferior to the minimum activation delay of all the inputs attached to this zone.</remarks>
        [Field("ArmingDelay")]
        [FieldValidFlags(2u)]
        TimeSpan ArmingDelay { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether arming delay is used.
        /// </summary>
        [Field("ArmingDelayOn")]
        [FieldValidFlags(2u)]
        bool ArmingDelayOn { get; set; }

        /// <summary>
        /// Gets the arming state.
        /// </summary>
        [Field("ArmingState")]
        [FieldValidFlags(1024u)]
        string ArmingState { get; }

        /// <summary>
        /// Gets the zone state.
        /// </summary>
        [Field("ZoneState")]
        [FieldValidFlags(1024u)]
        string ZoneState { get; }

        /// <summary>
        /// Gets or sets the zone type.
        /// </summary>
        [Field("ZoneType")]
        [FieldValidFlags(1u)]
        string ZoneType { get; set; }

        /// <summary>
        /// Arms a zone through an Access Control Unit.
        /// </summary>
        /// <param name="token">The cancellation token.</param>
        Task<IRestResponse> ArmZoneAsync(CancellationToken? token = null);

        /// <summary>
        /// Retrieves the Outputs and Sensors that compose the Zone.
        /// </summary>
        /// <param name="query">The query to add to the returned list.</param>
        /// <returns>The collection of Outputs and Sensors that are part of the Zone.</returns>
        [FieldValidFlags(4u)]
        Task<ObservableCollection<IEntity>> GetDevicesAsync(IQueryFilter query = null);

        /// <summary>
        /// Disarms a zone through an Access Control Unit.
        /// </summary>
        /// <param name="token">The cancellation token.</param>
        Task<IRestResponse> DisarmZoneAsync(CancellationToken? token = null);

        /// <summary>
        /// Retrieves the Members of a Zone.
        /// </summary>
        /// <param name="query">The query to add to the returned list.</param>
        /// <returns>The collection of members of the Zone.</returns>
        [FieldValidFlags(524288u)]
        Task<ObservableCollection<IEntity>> GetMembersAsync(IQueryFilter query = null);
    }
}
