/*
 * Gets a picture's bytes in three steps. An action sheet picks camera or gallery when the method
 * is CHOICE, the device media service takes or selects the photo, and Resize shrinks and
 * re-encodes it. Any answer other than the two options, such as cancel, ends with null, and so
 * does a null file.
 */
using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Core.Services.DevicePhotoMedia;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Resources;
using SkiaSharp;

namespace Lantedor.Mobile.Windows.Controls.Services
{
    /// <summary>
    /// Takes a picture with the device's camera or picks one from its gallery, then scales it to fit
    /// 960x540 and encodes it as a 75% JPEG, which leaves out its metadata. Null when cancelled.
    /// </summary>
    public class PictureService : IPictureService
    {
        private const int MaxWidth = 960;
        private const int MaxHeight = 540;
        /// <summary>
        /// Quality is passed both to the device service as its compression quality and to the final
        /// JPEG encoding.
        /// </summary>
        private const int Quality = 75;

        private readonly IDevicePhotoMediaService _devicePhotoMediaService;
        private readonly IPageDialogService _pageDialogService;

        public PictureService(IDevicePhotoMediaService devicePhotoMediaService, IPageDialogService pageDialogService)
        {
            _devicePhotoMediaService = devicePhotoMediaService;
            _pageDialogService = pageDialogService;
        }

        public CaptureMethod Method { get; set; } = CaptureMethod.CHOICE;

        public async Task<byte[]> GetPictureAsync(CaptureMethod method)
        {
            if (method == CaptureMethod.CHOICE)
            {
                var camera = ResourcesProvider.GetString("STR_TAKE_PHOTO");
                var library = ResourcesProvider.GetString("STR_CHOOSE_PHOTO");
                var choice = await _pageDialogService.DisplayActionSheetAsync(ResourcesProvider.GetString("STR_CHANGE_PICTURE"),
                    ResourcesProvider.GetString("STR_CANCEL"), null, camera, library);
                if (choice != camera && choice != library)
                {
                    return null;
                }
                method = choice == camera ? CaptureMethod.CAMERA : CaptureMethod.LIBRARY;
            }

            // The media file is disposed once its bytes have been read.
            using var file = method == CaptureMethod.CAMERA
                ? await _devicePhotoMediaService.TakePhotoAsync(new DevicePhotoMediaCaptureOptions { CompressionQuality = Quality })
                : await _devicePhotoMediaService.SelectPhotoAsync(new DevicePhotoMediaSelectionOptions { CompressionQuality = Quality });
            var picture = file?.ToByteArray();
            return picture == null ? null : Resize(picture);
        }

        private static byte[] Resize(byte[] picture)
        {
            using var bitmap = SKBitmap.Decode(picture);
            // The scale is the smaller of the two fit ratios, capped at 1 so small pictures are
            // never enlarged. Example: 4000x3000 gives min(0.24, 0.18) = 0.18, so 720x540. A
            // 640x480 picture keeps scale 1 and is only re-encoded.
            var scale = Math.Min(1f, Math.Min((float)MaxWidth / bitmap.Width, (float)MaxHeight / bitmap.Height));
            // The int casts truncate the scaled sides. Example: 1000x3000 at scale 0.18 gives
            // 180x540.
            using var resized = bitmap.Resize(new SKImageInfo((int)(bitmap.Width * scale), (int)(bitmap.Height * scale)), SKFilterQuality.Medium);
            using var image = SKImage.FromBitmap(resized);
            return image.Encode(SKEncodedImageFormat.Jpeg, Quality).ToArray();
        }
    }
}
