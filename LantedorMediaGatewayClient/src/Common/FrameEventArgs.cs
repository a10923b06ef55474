using System;

namespace Lantedor.Media.Gateway.Client.Common
{
    /// <summary>
    /// One JPEG image of a stream and the time it was taken.
    /// </summary>
    public class FrameEventArgs : EventArgs
    {
        public byte[] Data { get; }
        public DateTime Timestamp { get; }

        public FrameEventArgs(byte[] data, DateTime timestamp)
        {
            Data = data;
            Timestamp = timestamp;
        }
    }
}
