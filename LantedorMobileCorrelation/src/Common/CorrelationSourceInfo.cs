/*
 * Holds the descriptive and placement data for one correlation source, such as text, a colour, an
 * icon and the IDs of its area, geofence, map and role. Id, RoleId and Title can only be read.
 */
using System;

namespace Lantedor.Mobile.Correlation.Common
{
    public sealed class CorrelationSourceInfo
    {
        public Guid Id { get; }

        public string Authority { get; set; }

        public string Description { get; set; }

        public uint Color { get; set; }

        public Guid AreaId { get; set; }

        public Guid GeofenceId { get; set; }

        public Guid MapId { get; set; }

        public Guid RoleId { get; }

        public bool SupportsDispatch { get; set; }

        public string Title { get; }

        public string Icon { get; set; }
    }
}
