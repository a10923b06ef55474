/*
 * Map engine that also lists the geolocation modes it supports and lets callers switch to one of
 * them.
 */
using System.Collections.Generic;
using Lantedor.Mobile.Core.Geolocation;

namespace Lantedor.Mobile.Windows.Controls.Maps
{
    public interface IGeolocatingMapEngine : IMapEngine
    {
        void SetGeolocationMode(GeolocationMode userTrackingMode);
        IList<GeolocationMode> SupportedGeolocationMode { get; }
    }
}
