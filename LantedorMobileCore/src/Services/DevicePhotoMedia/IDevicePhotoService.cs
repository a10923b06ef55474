/*
 * Options for device photos: which camera to use and the photo size.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.Core.Services.DevicePhotoMedia
{
    public enum CameraDevice
    {
        Front,
        Rear
    }

    public enum PhotoSize
    {
        Small,
        Medium,
        Large,
        Full
    }
}
