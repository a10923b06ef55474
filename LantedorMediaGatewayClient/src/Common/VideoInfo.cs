/*
 * Mutable snapshot of a stream's playback details: camera, frame and bit rates, frame times,
 * player and connection state, usage, speed, timeline content and video format. It holds no logic,
 * and every property starts at its default except RenderedSize, which starts empty, not null.
 */
using System;
using System.Collections.Generic;
using Lantedor.Media.Gateway.Client.Interfaces;

namespace Lantedor.Media.Gateway.Client.Common
{
    public class VideoInfo : IVideoInfo
    {
        public string CameraName { get; set; }
        public double FrameRate { get; set; }
        public double BitRate { get; set; }
        public DateTime LastFrameTime { get; set; }
        public TimeSpan FirstFrameTime { get; set; }
        public PlayerState State { get; set; }
        public StreamUsage Usage { get; set; }
        public StreamingConnectionStatus StreamingStatus { get; set; }
        public string Debug { get; set; }
        public double PlaySpeed { get; set; }
        public IDateTimeRange Timeline { get; set; }
        public List<ITimelineEvent> TimelineContent { get; set; }
        public SupportedVideoFormat CurrentVideoFormat { get; set; }
        public string RenderedSize { get; set; } = "";
    }
}
