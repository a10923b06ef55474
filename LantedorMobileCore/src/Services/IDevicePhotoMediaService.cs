/*
 * Obtains a photo either by capturing it with capture options or by selecting one with selection
 * options, both returning a DevicePhotoMediaFile asynchronously.
 */
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Services.DevicePhotoMedia;

namespace Lantedor.Mobile.Core.Services
{
    public interface IDevicePhotoMediaService
    {
        Task<DevicePhotoMediaFile> TakePhotoAsync(DevicePhotoMediaCaptureOptions options);

        Task<DevicePhotoMediaFile> SelectPhotoAsync(DevicePhotoMediaSelectionOptions options);
    }
}
