/*
 * Extends the application entity with a mobile device's altitude, heading, latitude, longitude and
 * speed. It also adds blacklist state, a linked mobile video unit Guid, and OS and time zone
 * strings.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Client.Model;
using System;
using Lantedor.Sdk.Rest.Client.Attributes;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    [GeneratedInterface(ClassBase = typeof(RestObject))]
    public interface IMobileApplicationEntity : IApplicationEntity
    {
        #region Properties 
        /// <summary>
        /// The five position and movement doubles share the flag 1 &lt;&lt; 24, the single bit
        /// 16777216, while the other four fields use 1 &lt;&lt; 1, which is 2.
        /// </summary>
        [Field("Altitude")]
        [FieldValidFlags(1 << 24)]
        double Altitude { get; set; }

        [Field("Heading")]
        [FieldValidFlags(1 << 24)]
        double Heading { get; set; }

        [Field("IsBlackListed")]
        [FieldValidFlags(1 << 1)]
        bool IsBlackListed { get; set; }

        [Field("Latitude")]
        [FieldValidFlags(1 << 24)]
        double Latitude { get; set; }

        [Field("Longitude")]
        [FieldValidFlags(1 << 24)]
        double Longitude { get; set; }

        [Field("MobileVideoUnitId")]
        [FieldValidFlags(1 << 1)]
        Guid MobileVideoUnitId { get; set; }

        [Field("OS")]
        [FieldValidFlags(1 << 1)]
        string OS { get; set; }

        [Field("Speed")]
        [FieldValidFlags(1 << 24)]
        double Speed { get; set; }

        [Field("TimeZoneId")]
        [FieldValidFlags(1 << 1)]
        string TimeZoneId { get; set; }
        #endregion
    }
}
