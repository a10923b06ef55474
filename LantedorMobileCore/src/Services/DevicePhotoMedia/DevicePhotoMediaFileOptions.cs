/*
 * Compression quality and photo size, shared by capture and selection options.
 */
namespace Lantedor.Mobile.Core.Services.DevicePhotoMedia
{
    public class DevicePhotoMediaFileOptions
    {
        public int CompressionQuality { get; set; }

        public PhotoSize PhotoSize { get; set; }
    }
}
