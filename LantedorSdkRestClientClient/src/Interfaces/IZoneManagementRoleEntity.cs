namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using Lantedor.Sdk.Rest.Client.Attributes;

    /// <summary>
    /// An abstraction of a zone management role.
    /// </summary>
    public interface IZoneManagementRoleEntity : IRoleEntity
    {
        /// <summary>
        /// Gets or sets a value indicating whether historical data is kept and can be retrieved.
        /// </summary>
        [Field("KeepHistory")]
        bool KeepHistory { get; set; }

        /// <summary>
        /// Gets or sets the time, in days, to keep historical information about events and alarms.
        /// </summary>
        [Field("LogRetentionDays")]
        long LogRetentionDays { get; set; }
    }
}
