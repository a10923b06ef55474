using System;
using System.Collections.Generic;
using Lantedor.Sdk.Rest.Client.Client.Enumerations;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Mobile.Maps
{
    /// <summary>
    /// The entity type name (as the map filter and the providers list them) of a map object,
    /// read from its type.
    /// </summary>
    public static class MapObjectEntityTypeExtensions
    {
        private static readonly Dictionary<Guid, string> EntityTypeNames = new Dictionary<Guid, string>
        {
            { EntityTypeId.Alarm, EntityTypes.Alarms },
            { EntityTypeId.Camera, EntityTypes.Cameras },
            { EntityTypeId.Door, EntityTypes.Doors },
            { EntityTypeId.LPRUnit, EntityTypes.LprUnits },
            { EntityTypeId.Sequence, EntityTypes.Sequences },
            { EntityTypeId.TileLayout, EntityTypes.TileLayouts },
            { EntityTypeId.TilePlugin, EntityTypes.TilePlugins },
            { EntityTypeId.MobileApp, EntityTypes.Applications },
            { EntityTypeId.Zone, EntityTypes.Zones },
            { EntityTypeId.IntrusionArea, EntityTypes.IntrusionAreas },
            { EntityTypeId.ParkingZone, EntityTypes.ParkingZones },
            { EntityTypeId.Macro, EntityTypes.Macros },
            { EntityTypeId.Map, EntityTypes.Maps },
        };

        /// <summary>
        /// Shapes and text are "Shapes"; a type of no known entity gives null.
        /// </summary>
        public static string GetEntityTypeName(this IMapObject mapObject)
        {
            if (EntityTypeId.IsShape(mapObject.Type) || mapObject.Type == EntityTypeId.Text)
                return EntityTypes.Shapes;

            return EntityTypeNames.TryGetValue(mapObject.Type, out var name) ? name : null;
        }
    }
}
