/*
 * Lists the video compression kinds, with Unknown fixed at zero as the default.
 */
namespace Lantedor.Mobile.UI.Core.Video
{
    public enum VideoCompression
    {
        Unknown = 0,
        MJPEG,
        H264,
        H265,
    }
}
