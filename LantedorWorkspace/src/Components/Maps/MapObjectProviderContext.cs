using System;

namespace Lantedor.Workspace.Components.Maps
{
    /// <summary>
    /// What a provider is asked for: the objects of a map, seen through a map provider, in a view
    /// area.
    /// </summary>
    public sealed class MapObjectProviderContext
    {
        public MapObjectProviderContext(Guid mapId, Guid providerId, IBounds viewArea, Guid previewEntity = default, bool isGeoReferencedMap = true)
        {
            MapId = mapId;
            ProviderId = providerId;
            ViewArea = viewArea;
            PreviewEntity = previewEntity;
            IsGeoReferencedMap = isGeoReferencedMap;
        }

        public Guid MapId { get; }

        public Guid ProviderId { get; }

        public IBounds ViewArea { get; }

        /// <summary>
        /// The entity the map is opened to show; Guid.Empty for none.
        /// </summary>
        public Guid PreviewEntity { get; }

        public bool IsGeoReferencedMap { get; }

        /// <summary>
        /// The kind of map, told by its map provider (MapProviders.Image for an image map).
        /// </summary>
        public Guid MapType => ProviderId;
    }
}
