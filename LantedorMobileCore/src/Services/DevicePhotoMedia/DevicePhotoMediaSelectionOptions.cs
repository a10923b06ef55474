/*
 * Gallery selection options; adds nothing to the shared compression and size settings.
 */
namespace Lantedor.Mobile.Core.Services.DevicePhotoMedia
{
    public class DevicePhotoMediaSelectionOptions : DevicePhotoMediaFileOptions
    {
    }
}
