/*
 * Camera capture options: which device, album saving and metadata, on top of the shared
 * compression and size.
 */
namespace Lantedor.Mobile.Core.Services.DevicePhotoMedia
{
    public class DevicePhotoMediaCaptureOptions : DevicePhotoMediaFileOptions
    {
        public CameraDevice Device { get; set; }

        public bool SaveToAlbum { get; set; }

        public bool SaveMetaData { get; set; }
    }
}
