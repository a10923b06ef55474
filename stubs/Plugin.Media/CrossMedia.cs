// A stand-in for Plugin.Media on this machine: it has no camera or gallery, so both hand back
// the picture file that the MEDIA_PICTURE_FILE setting (an environment variable) names.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new FileMedia();

        class FileMedia : IMedia
        {
            const string PictureSetting = "MEDIA_PICTURE_FILE";

            static string PicturePath => Environment.GetEnvironmentVariable(PictureSetting);

            public bool IsCameraAvailable => File.Exists(PicturePath);

            public bool IsTakePhotoSupported => true;

            public bool IsPickPhotoSupported => true;

            public Task<bool> Initialize() => Task.FromResult(true);

            public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Task.FromResult(Picture());

            public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => Task.FromResult(Picture());

            /// <summary>No picture set reads as the user cancelling, which gives null.</summary>
            static MediaFile Picture() => File.Exists(PicturePath) ? new MediaFile(PicturePath) : null;
        }
    }
}
