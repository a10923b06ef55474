/*
 * Describes a video stream. BitRate is width × height × frame rate, so 1920×1080 at 25 gives
 * 51,840,000, and AspectRatio falls back to 1 when the height is zero.
 */
namespace Lantedor.Mobile.UI.Core.Video
{
    public struct VideoMetadata
    {
        public VideoCompression VideoCompression { get; set; }

        public int ResolutionHeight { get; set; }

        public int ResolutionWidth { get; set; }

        public double FrameRate { get; set; }

        public double BitRate => (ResolutionHeight * ResolutionWidth * FrameRate);

        public double AspectRatio => ResolutionHeight != 0 ? ((double)ResolutionWidth / ResolutionHeight) : 1;
    }
}
