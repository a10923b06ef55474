using System;
using System.Collections.Generic;
using Lantedor.Mobile.Interfaces.Maps;

namespace Lantedor.Mobile.Maps
{
    /// <summary>
    /// The map on show: its id, its provider, the area in view and the object types its engine
    /// draws.
    /// </summary>
    public sealed class MapContext : IMapContext
    {
        private readonly ISet<Guid> _supportedMapObjectTypes;

        public MapContext(Guid mapId, Guid mapType, IBounds viewArea, ISet<Guid> supportedMapObjectTypes)
        {
            MapId = mapId;
            MapType = mapType;
            ViewArea = viewArea;
            _supportedMapObjectTypes = supportedMapObjectTypes;
        }

        public Guid MapId { get; }

        public Guid MapType { get; }

        public IBounds ViewArea { get; }

        public bool SupportsMapObjectType(Guid mapObjectType)
        {
            return _supportedMapObjectTypes != null && _supportedMapObjectTypes.Contains(mapObjectType);
        }
    }
}
