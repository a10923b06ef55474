/*
 * Extends the geolocating map engine with clustering settings, the current selection, and hooks
 * for raising map clicks, exposing items and forwarding geolocation modes. A listener attaches
 * through SetListener, and two events report location permission changes and requested region
 * moves.
 */
using System;
using System.Collections.Generic;

using Lantedor.Mobile.Core.Geolocation;
using Lantedor.Mobile.Core.Logging;
using Lantedor.Mobile.Windows.Controls.Maps;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

using Xamarin.Forms.Maps;

namespace Lantedor.Mobile.Windows.Controls.Interfaces
{
    public interface IExtendedMapEngine : IGeolocatingMapEngine
    {
        bool EnableClustering { get; }
        IMapObject CurrentSelection { get; }

        int MinClusterSize { get; }
        int MaxItemsUnderClusterToExplode { get; }

        event EventHandler<bool> OnUserLocationPermissionChanged;
        event EventHandler<MapSpan> MoveToRegionRequested;

        void UserInteractionDisableUserTracking();
        void SetListener(IMapListener listener);

        void RaiseMapClick(GeoCoordinate location);
        void RaiseMapLongClick(GeoCoordinate location);
        void ExposeItems(List<IMapObject> items);
        void ForwardGeolocationMode(GeolocationMode geolocationMode);
    }
}
