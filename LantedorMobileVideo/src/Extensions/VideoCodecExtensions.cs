/*
 * Converts the gateway's video compression types into the UI's supported video formats, with the
 * list method building on the single-value one.
 */
using System.Collections.Generic;
using System.Linq;
using Lantedor.Media.Gateway.Client.Common;
using Lantedor.Mobile.UI.Core.Video;

namespace Lantedor.Mobile.Video.Extensions
{
    public static class VideoCodecExtensions
    {
        public static IList<SupportedVideoFormat> ToVideoFormats(this IList<VideoCompression> videoCodecs)
        {
            // Codecs other than H265, H264 and MJPEG become null and are dropped, and Distinct
            // removes repeats; for example H264, MJPEG, H264 gives H264 and MJpeg, while a list
            // with no known codec gives an empty list.
            return
                videoCodecs.Select(ToVideoFormat)
                    .Where(format => format.HasValue)
                    .Select(format => format.Value)
                    .Distinct()
                    .ToList();
        }

        public static SupportedVideoFormat? ToVideoFormat(this VideoCompression videoCodec)
        {
            SupportedVideoFormat? videoFormat = null;

            switch (videoCodec)
            {
                case VideoCompression.H265:
                    videoFormat = SupportedVideoFormat.H265;
                    break;
                case VideoCompression.H264:
                    videoFormat = SupportedVideoFormat.H264;
                    break;
                case VideoCompression.MJPEG:
                    videoFormat = SupportedVideoFormat.MJpeg;
                    break;
            }

            return videoFormat;
        }
    }
}
