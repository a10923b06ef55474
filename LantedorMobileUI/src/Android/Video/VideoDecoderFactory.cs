/*
 * Maps a VideoCompression value to its Android decoder: an MJPEG decoder drawing into
 * MJPEGRenderer views, or the MediaCodec-based H264Decoder. Each call returns a new decoder.
 */
using Lantedor.Mobile.UI.Android.Video.Renderers;
using Lantedor.Mobile.UI.Core.Video;
using Lantedor.Mobile.UI.Core.Video.H264;
using Lantedor.Mobile.UI.Core.Video.MJPEG;
using System;

namespace Lantedor.Mobile.UI.Android.Video
{
    /// <inheritdoc />
    internal class VideoDecoderFactory : IVideoDecoderFactory
    {
        #region IVideoDecoderFactory Members

        /// <inheritdoc />
        IVideoDecoder IVideoDecoderFactory.Create(VideoCompression videoCodec)
        {
            switch (videoCodec)
            {
                case VideoCompression.MJPEG:
                {
                    return new MJPEGDecoder<MJPEGRenderer>();
                }
                case VideoCompression.H264:
                {
                    return new H264Decoder();
                }
            }

            // Any compression value without a case throws NotImplementedException instead of
            // returning null.
            throw new NotImplementedException();
        }

        #endregion
    }
}
