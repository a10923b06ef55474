namespace Lantedor.Mobile.UI.Core.Video
{
    /// <summary>
    /// Defines a factory to create <see cref="IVideoDecoder"/> instances.
    /// </summary>
    internal interface IVideoDecoderFactory
    {
        /// <summary>
        /// Creates a suitable video decoder.
        /// </summary>
        /// <param name="videoCodec">The video codec.</param>
        IVideoDecoder Create(VideoCompression videoCodec);
    }
}
