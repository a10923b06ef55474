#pragma warning disable 1591

using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Class ZoneManagementRoleEntity. Represents a ZoneManagement role (ZoneManagementRoleEntity) in the Lantedor.Sdk.Rest.Client.Client.Model namespace.
    /// </summary>
    /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Interfaces.IZoneManagementRoleEntity" />
    /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Interfaces.IRoleEntity" />
    public class ZoneManagementRoleEntity : RoleEntity, IZoneManagementRoleEntity
    {
        /// <summary>
        /// Gets or sets the value indicating whether we want the events to be logged or not.
        /// </summary>
        [Field("KeepHistory")]
        public bool KeepHistory
        {
            // Read and written under the same key as the Field attribute, so a renamed attribute
            // would also need this string changed.
            get { return GetField<bool>("KeepHistory"); }
            set { this.SetField(value, "KeepHistory"); }
        }

        /// <summary>
        /// Gets or sets the log retention days.
        /// </summary>
        [Field("LogRetentionDays")]
        public long LogRetentionDays
        {
            // Stored as long, so the day count is read with GetField<long> and not int.
            get { return GetField<long>("LogRetentionDays"); }
            set { this.SetField(value, "LogRetentionDays"); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ZoneManagementRoleEntity"/> class.
        /// </summary>
        public ZoneManagementRoleEntity()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ZoneManagementRoleEntity"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        public ZoneManagementRoleEntity(IEntity source) : base(source)
        {
        }
    }
}
