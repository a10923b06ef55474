/*
 * Declares the contract of a player for a single camera: playback control, timeline queries and
 * PTZ moves. Every operation is asynchronous except the cache read. Change events report time,
 * mode, state, speed, streaming status and timeline data. The frames themselves arrive through the
 * events inherited from IVideoSource.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Media.Gateway.Client.Common;
using Lantedor.Media.Gateway.Client.Transport;

namespace Lantedor.Media.Gateway.Client.Interfaces
{
    /// <summary>
    /// A player of one camera stream from the media gateway.
    /// </summary>
    public interface IVideoClient : IVideoSource, IDisposable
    {
        event EventHandler CurrentTimeChanged;
        event EventHandler ModeChanged;
        event EventHandler StateChanged;
        event EventHandler SpeedChanged;
        event EventHandler StreamingStatusChanged;
        event EventHandler<TimelineUpdateEventArgs> TimelineDataChanged;
        event EventHandler TeardownReceived;

        ITransportClient TransportClient { get; }
        Stream StreamInstance { get; }
        IVideoInfo Info { get; }
        Guid CameraId { get; }
        double LiveTolerance { get; set; }
        bool IsLive { get; }
        PlayerState State { get; }
        DateTime CurrentTime { get; }

        Task StopAsync();
        Task PlayLiveAsync();
        Task PauseAsync();
        Task ResumeAsync();
        /// <summary>
        /// Both trailing arguments default to null, so a caller may seek with only a time.
        /// </summary>
        Task SeekAsync(DateTime dateTime, IGeneration generation = null, IPlaySpeed playSpeedChange = null);
        Task SetTimelineRangeAsync(IDateTimeRange range);
        /// <summary>
        /// The range defaults to null, so callers may leave it out.
        /// </summary>
        List<ITimelineEvent> GetTimelineEventsFromCache(IDateTimeRange range = null);

        Task ControlPtzPanTiltAsync(IPanTiltPtzCommand panTilt);
        Task ControlPtzZoomAsync(IZoomPtzCommand zoom);
        /// <summary>
        /// A preset is chosen by its number alone.
        /// </summary>
        Task ControlPtzGoToPresetAsync(int number);
        Task ControlPtzIrisAsync(IIrisPtzCommand cmd);
        Task ControlPtzFocusAsync(IFocusPtzCommand cmd);
    }
}
