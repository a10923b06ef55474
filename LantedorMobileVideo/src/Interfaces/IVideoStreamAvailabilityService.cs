/*
 * Tells whether video can stream and whether connectivity allows it, with events for availability
 * changes and for connectivity changes that leave streaming possible.
 */
using System;
using Lantedor.Mobile.Core.Services;

namespace Lantedor.Mobile.Video.Interfaces {
    public interface IVideoStreamAvailabilityService : IDisposable {
        bool CanStream { get; }
        bool ConnectivityAllowsVideo { get; }

        event EventHandler<VideoStreamAvailabilityChangedEventArgs> StreamAvailabilityChanged;

        event EventHandler<ConnectivityModifiedEventArgs> ConnectivityModifiedButStillCanStream;
    }
}
