/*
 * Core map engine contract: an id, the visible bounds, a settable max zoom, supported object
 * types, and events for load, view change and selection. Because it inherits IMapListener, every
 * engine also accepts added, removed and selected map objects.
 */
using System;
using System.Collections.Generic;

using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Mobile.Windows.Controls.Maps
{
    public interface IMapEngine : IMapListener
    {
        Guid MapId { get; }
        IBounds ViewArea { get; }
        int MaxZoom { get; set; }

        ISet<Guid> SupportedMapObjectTypes { get; }

        event EventHandler Loaded;
        event EventHandler ViewChanged;
        event EventHandler<EntitySelectedEventArg> ItemSelected;

        void MoveToRegion(IBounds bounds, bool animated);
        void SetView(GeoCoordinate coordinate, int? zoomLevel = null);
        void CenterMapObjectView(IMapObject locatable, double bottomPadding = 0);
        void Zoom(bool zoomingIn);
    }
}
