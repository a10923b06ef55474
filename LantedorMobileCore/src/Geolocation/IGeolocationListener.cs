/*
 * Settings for a position-update subscriber: a callback, the minimum time and distance between
 * updates, and whether heading is needed.
 */
using System;
using Plugin.Geolocator.Abstractions;

namespace Lantedor.Mobile.Core.Geolocation
{
    public interface IGeolocationListener
    {
       Action<GeolocationPosition> OnPositionUpdated { get; }

       int MinimumTimeBeforeUpdateInMS { get; }

       int MinimumDistanceBeforeUpdateInMeters { get; }

       bool NeedHeading { get; }
    }
}
