/*
 * Gathers a player's statistics and state as settable properties, from frame and bit rates to the
 * timeline range, its events and the rendered size.
 */
using System;
using System.Collections.Generic;
using Lantedor.Media.Gateway.Client.Common;

namespace Lantedor.Media.Gateway.Client.Interfaces
{
    /// <summary>
    /// The state and statistics of a player.
    /// </summary>
    public interface IVideoInfo
    {
        double FrameRate { get; set; }
        double BitRate { get; set; }
        DateTime LastFrameTime { get; set; }
        /// <summary>
        /// This is a TimeSpan, unlike LastFrameTime, which is an instant.
        /// </summary>
        TimeSpan FirstFrameTime { get; set; }
        PlayerState State { get; set; }
        StreamUsage Usage { get; set; }
        StreamingConnectionStatus StreamingStatus { get; set; }
        double PlaySpeed { get; set; }
        IDateTimeRange Timeline { get; set; }
        List<ITimelineEvent> TimelineContent { get; set; }
        SupportedVideoFormat CurrentVideoFormat { get; set; }
        /// <summary>
        /// Kept as text, as IVideoSource.SetRenderedSize also takes a string.
        /// </summary>
        string RenderedSize { get; set; }
    }
}
