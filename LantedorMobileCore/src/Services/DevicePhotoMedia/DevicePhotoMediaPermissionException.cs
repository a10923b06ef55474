/*
 * Exception types for photo capture and gallery picking. Permission failures wrap the plugin's
 * MediaPermissionException with a fixed message. Inaccessible failures carry a message built from
 * the media plugin's availability flags.
 */
using System;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace Lantedor.Mobile.Core.Services.DevicePhotoMedia
{
    public class DevicePhotoMediaPermissionException : Exception
    {
        public DevicePhotoMediaPermissionException(MediaPermissionException e, string message)
            : base(message, e)
        {
        }
    }
    public class DevicePhotoMediaInaccessibleException : Exception
    {
        public DevicePhotoMediaInaccessibleException(string details)
            : base(details)
        {
        }
    }

    public class CameraPermissionException : DevicePhotoMediaPermissionException
    {
        public CameraPermissionException(MediaPermissionException e)
            : base(e, "No camera permissions")
        {
        }
    }

    public class CameraInaccessibleException : DevicePhotoMediaInaccessibleException
    {
        /// <summary>
        /// CrossMedia.Current is read when the exception is constructed, so the message reflects
        /// availability at that moment.
        /// </summary>
        public CameraInaccessibleException()
            : base($"Camera is inaccessible - " +
                   $"IsCameraAvailable: {CrossMedia.Current.IsCameraAvailable}, " +
                   $"IsTakePhotoSupported: {CrossMedia.Current.IsTakePhotoSupported}")
        {
        }
    }

    public class GalleryPermissionException : DevicePhotoMediaPermissionException
    {
        /// <summary>
        /// Gallery access is named Photos on iOS and Storage on every other platform, e.g. "No
        /// Storage permissions" on Android.
        /// </summary>
        public static string PermissionName => Device.RuntimePlatform == Device.iOS ? "Photos" : "Storage";

        public GalleryPermissionException(MediaPermissionException e)
            : base(e, $"No {PermissionName} permissions")
        {
        }
    }

    public class GalleryInaccessibleException : DevicePhotoMediaInaccessibleException
    {
        public GalleryInaccessibleException()
            : base($"Gallery is inaccessible - " +
                   $"IsPickPhotoSupported: {CrossMedia.Current.IsPickPhotoSupported}")
        {
        }
    }
}
