using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// LocatableEntity
    /// </summary>
    public class LocatableEntity : Entity, ILocatableEntity
    {
        /// <summary>
        /// Subclasses pass their own type name, for example "Patrollers".
        /// </summary>
        public LocatableEntity(string entityType) : base(entityType) { }
        public LocatableEntity(IEntity source) : base(source) { }

        /// <summary>
        /// Read-only; it has no setter here.
        /// </summary>
        [Field("IsPredefinedLocation")]
        public bool IsPredefinedLocation
        {
            get { return GetField<bool>(); }
        }

        /// <summary>
        /// Latitude of a locatable item. From -90 to 90. > 0 North, < 0 South
        /// </summary>
        [Field("Latitude")]
        [FieldValidFlags(ValidFlags.DatabaseView)]
        public double Latitude
        {
            // Read as a double, so a missing value reads as 0, which is also a valid equator
            // position. The setter does not check the -90 to 90 range.
            get { return GetField<double>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Longitude of a locatable item. From -180 to 180. > 0 East, < 0 West
        /// </summary>
        [Field("Longitude")]
        [FieldValidFlags(ValidFlags.DatabaseView)]
        public double Longitude
        {
            // The setter does not check the -180 to 180 range; 0 is both the default and a valid
            // meridian.
            get { return GetField<double>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Time zone ID.
        /// </summary>
        [Field("TimeZoneId")]
        public string TimeZoneId
        {
            // Stored as a plain string; it is not checked against any time-zone list.
            get { return GetField<string>(); }
            set { SetField(value); }
        }
    }

    /// <summary>
    /// Value object for a position, separate from any entity; it has no entity type registration.
    /// </summary>
    public class Location : FieldObject
    {
        /// <summary>
        /// Latitude of a locatable item. From -90 to 90. > 0 North, < 0 South
        /// </summary>
        [Field("Latitude")]
        public double Latitude
        {
            get { return GetField<double>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Longitude of a locatable item. From -180 to 180. > 0 East, < 0 West
        /// </summary>
        [Field("Longitude")]
        public double Longitude
        {
            get { return GetField<double>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Altitude of a locatable item.
        /// </summary>
        [Field("Altitude")]
        public double Altitude
        {
            // No unit or reference is given here; a missing value reads as 0.
            get { return GetField<double>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Physical address of a locatable item.
        /// </summary>
        [Field("Address")]
        public string Address
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }
    }
}
