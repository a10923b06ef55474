/*
 * Wraps the bytes of one MJPEG frame and reports MJPEG as its compression type.
 */
namespace Lantedor.Mobile.UI.Core.Video.MJPEG
{
    public class MJPEGVideoData : IVideoData
    {
        public MJPEGVideoData(byte[] data)
        {
            RawData = data; 
        }

        public byte[] RawData { get; }

        public VideoCompression Compression { get { return VideoCompression.MJPEG; } }
    }
}
