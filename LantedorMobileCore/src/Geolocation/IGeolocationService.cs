/*
 * Geolocation contract: listeners register through AddListener, errors and enabled-state changes
 * arrive as events, and GetPositionAsync fetches a single position. GeolocationMode names the map
 * tracking modes.
 */
using System;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Core.Geolocation
{
    public enum GeolocationError
    {
        Unknown,
        PositionUnavailable,
        Unauthorized,
        UnableToStartService
    }

    public enum GeolocationMode
    {
        Disabled,
        Position,
        PositionAndHeading,
        Center,
        // The map shows reported positions rather than the device's.
        Report,

        // The names the map controls use for the same modes.
        None = Disabled,
        /// <summary>
        /// Aliases share their values with the base members. Follow, Tracking and Position are
        /// therefore equal, and one switch cannot list two of them as separate cases.
        /// </summary>
        NoTracking = Disabled,
        Follow = Position,
        Tracking = Position,
        FollowWithHeading = PositionAndHeading,
        FollowAndRotate = PositionAndHeading
    }

    public interface IGeolocationService
    {
        bool IsAvailable { get; }
        bool IsEnabled { get; }

        event EventHandler<GeolocationError> PositionError;

        event EventHandler<bool> GeolocationEnabledChanged;

        void AddListener(IGeolocationListener listener);
        void RemoveListener(IGeolocationListener listener);

        Task<GeolocationPosition> GetPositionAsync();
    }

}
