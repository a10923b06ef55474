/*
 * Exposes a settable byte array paired with an integer DataOffset.
 */
namespace Lantedor.Mobile.UI.Core.Video.H264
{
    internal interface IBuffer
    {
        byte[] Data { get; set; }

        int DataOffset { get; set; }
    }
}
