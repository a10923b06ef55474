/*
 * Adds geographic placement to an entity: latitude and longitude as doubles that share the flag 1
 * << 10, a time zone id string, and a read-only IsPredefinedLocation.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Attributes;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    [GeneratedInterface(ClassBase = typeof(RestObject))]
    public interface ILocatableEntity : IEntity
    {
        #region Properties 
        [Field("IsPredefinedLocation")]
        bool IsPredefinedLocation { get; }

        [Field("Latitude")]
        [FieldValidFlags(1 << 10)]
        double Latitude { get; set; }

        [Field("Longitude")]
        [FieldValidFlags(1 << 10)]
        double Longitude { get; set; }

        [Field("TimeZoneId")]
        string TimeZoneId { get; set; }
        #endregion
    }
}
