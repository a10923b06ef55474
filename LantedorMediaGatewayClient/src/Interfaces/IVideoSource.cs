using System;
using Lantedor.Media.Gateway.Client.Args;
using Lantedor.Media.Gateway.Client.Common;

namespace Lantedor.Media.Gateway.Client.Interfaces
{
    /// <summary>
    /// Anything that gives video frames to show: a camera stream or the device's own camera.
    /// </summary>
    public interface IVideoSource
    {
        event EventHandler<FrameEventArgs> FrameReceived;
        event EventHandler<ReceiveSegmentH264Args> H264SegmentReceived;
        event EventHandler<ReceiveRawH264Args> RawH264Received;

        byte[] CurrentFrame { get; }

        void SetRenderedSize(string size);
    }
}
