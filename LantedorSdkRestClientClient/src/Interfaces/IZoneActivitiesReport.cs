namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Defines an area activity report.
    /// </summary>
    public interface IZoneActivitiesReport : IAccessControlReport
    {
        /// <summary>
        /// Gets the zone list.
        /// </summary>
        List<Guid> Zones { get; }
    }
}
