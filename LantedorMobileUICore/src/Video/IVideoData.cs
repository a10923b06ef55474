/*
 * Exposes read-only raw bytes and the VideoCompression that applies to them.
 */
namespace Lantedor.Mobile.UI.Core.Video
{
    public interface IVideoData
    {
        byte[] RawData { get; }

        VideoCompression Compression { get; }
    }
}
