/*
 * Wraps the media plugin to pick or capture a photo and return it as a DevicePhotoMediaFile. Each
 * method first checks device capability and throws an inaccessible exception if it is missing,
 * then calls the plugin with the options converted by ToConcrete. A MediaPermissionException from
 * the plugin becomes the matching gallery or camera permission exception; other exceptions
 * propagate unchanged.
 */
using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Permissions;
using Lantedor.Mobile.Core.Services.DevicePhotoMedia;
using Plugin.Media;
using Plugin.Media.Abstractions;

namespace Lantedor.Mobile.Core.Services
{
    class DevicePhotoMediaService : IDevicePhotoMediaService
    {        
        private readonly IPermissionsService _permissionService;

        /// <summary>
        /// Both flags are expression-bodied, so CrossMedia.Current is queried again on every check
        /// rather than captured at construction.
        /// </summary>
        private bool _canTakePhoto => CrossMedia.Current.IsCameraAvailable && CrossMedia.Current.IsTakePhotoSupported;
        private bool _canChoosePhoto => CrossMedia.Current.IsPickPhotoSupported;

        public DevicePhotoMediaService(IPermissionsService permissionService)
        {
            _permissionService = permissionService;
        }

        public async Task<DevicePhotoMediaFile> SelectPhotoAsync(DevicePhotoMediaSelectionOptions options)
        {
            if (!_canChoosePhoto)
            {
                throw new GalleryInaccessibleException();
            }

            // Only the gallery path asks for permission up front. Any status other than Granted
            // becomes a GalleryPermissionException with no inner exception.
            var allowed = await _permissionService.Permission(Permission.Photos).RequestAsync();
            if (allowed != PermissionStatus.Granted)
            {
                throw new GalleryPermissionException(null);
            }
            
            try
            {
                return new DevicePhotoMediaFile(await CrossMedia.Current.PickPhotoAsync(options.ToConcrete()));
            }
            catch (MediaPermissionException ex)
            {
                throw new GalleryPermissionException(ex);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<DevicePhotoMediaFile> TakePhotoAsync(DevicePhotoMediaCaptureOptions options)
        {
            if (!_canTakePhoto)
            {                
                throw new CameraInaccessibleException();               
            }

            try
            {
                // The camera path relies on the plugin to raise MediaPermissionException, which is
                // rewrapped so callers see only the camera-specific type.
                return new DevicePhotoMediaFile(await CrossMedia.Current.TakePhotoAsync(options.ToConcrete()));
            }
            catch (MediaPermissionException ex)
            {
                throw new CameraPermissionException(ex);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
