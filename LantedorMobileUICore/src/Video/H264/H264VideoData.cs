/*
 * Carries one H.264 payload plus the optional byte positions of its SPS and PPS NAL units. A
 * non-null SPSPosition is what the decoder treats as a packet carrying codec configuration.
 */
namespace Lantedor.Mobile.UI.Core.Video.H264
{
    public class H264VideoData : IVideoData
    {
        public H264VideoData(byte[] data)
        {
            RawData = data;
        }

        public byte[] RawData { get; }

        public NALPosition SPSPosition { get; set; }

        public NALPosition PPSPosition { get; set; }

        public VideoCompression Compression { get { return VideoCompression.H264; } }
    }

    public class NALPosition
    {
        public int Offset { get; set; }

        public int Size { get; set; }
    }
}
