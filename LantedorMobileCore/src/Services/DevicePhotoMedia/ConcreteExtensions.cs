/*
 * Converts the app's camera, photo-size and option types into Plugin.Media equivalents. Enum
 * conversions map member to member and throw InvalidOperationException for any value without a
 * match, so an undefined cast value fails here rather than inside the plugin. The option
 * converters build new plugin option objects and reuse the enum converters, so a bad Device or
 * PhotoSize raises that same exception.
 */
using System;
using Plugin.Media.Abstractions;

namespace Lantedor.Mobile.Core.Services.DevicePhotoMedia
{
    internal static class ConcreteExtensions
    {
        internal static Plugin.Media.Abstractions.CameraDevice ToConcrete(this CameraDevice device)
        {
            // Any value other than Front or Rear, such as an out-of-range integer cast to
            // CameraDevice, throws with both type names and the value in the message.
            Plugin.Media.Abstractions.CameraDevice result = device switch
            {
                CameraDevice.Front => Plugin.Media.Abstractions.CameraDevice.Front,
                CameraDevice.Rear => Plugin.Media.Abstractions.CameraDevice.Rear,
                _ => throw new InvalidOperationException($"Unable to convert {typeof(CameraDevice)}:{device} to {typeof(Plugin.Media.Abstractions.CameraDevice)}")
            };

            return result;
        }

        internal static Plugin.Media.Abstractions.PhotoSize ToConcrete(this Services.DevicePhotoMedia.PhotoSize photoSize)
        {
            // Same rule as the camera conversion: only Small, Medium, Large and Full map, and
            // anything else throws.
            Plugin.Media.Abstractions.PhotoSize result = photoSize switch
            {
                Services.DevicePhotoMedia.PhotoSize.Small => Plugin.Media.Abstractions.PhotoSize.Small,
                Services.DevicePhotoMedia.PhotoSize.Medium => Plugin.Media.Abstractions.PhotoSize.Medium,
                Services.DevicePhotoMedia.PhotoSize.Large => Plugin.Media.Abstractions.PhotoSize.Large,
                Services.DevicePhotoMedia.PhotoSize.Full => Plugin.Media.Abstractions.PhotoSize.Full,
                _ => throw new InvalidOperationException($"Unable to convert {typeof(Services.DevicePhotoMedia.PhotoSize)}:{photoSize} to {typeof(Plugin.Media.Abstractions.PhotoSize)}")
            };

            return result;
        }

        internal static StoreCameraMediaOptions ToConcrete(this DevicePhotoMediaCaptureOptions options)
        {
            // CompressionQuality, SaveToAlbum and SaveMetaData are copied unchecked; Device and
            // PhotoSize go through the converters above.
            return new StoreCameraMediaOptions
            {
                DefaultCamera = options.Device.ToConcrete(),
                SaveToAlbum = options.SaveToAlbum,
                SaveMetaData = options.SaveMetaData,
                CompressionQuality = options.CompressionQuality,
                PhotoSize = options.PhotoSize.ToConcrete()
            };
        }

        internal static PickMediaOptions ToConcrete(this DevicePhotoMediaSelectionOptions options)
        {
            // Selection options carry only compression quality and photo size, so the other
            // PickMediaOptions members keep their defaults.
            return new PickMediaOptions
            {
                CompressionQuality = options.CompressionQuality,
                PhotoSize = options.PhotoSize.ToConcrete()
            };
        }
    }
}
