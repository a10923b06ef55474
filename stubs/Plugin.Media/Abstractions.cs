// A stand-in for Plugin.Media.Abstractions: the media service, its options and the media file.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    public enum CameraDevice
    {
        Rear,
        Front
    }

    public enum PhotoSize
    {
        Small,
        Medium,
        Large,
        Full,
        Custom,
        MaxWidthHeight
    }

    public class PickMediaOptions
    {
        public int CompressionQuality { get; set; } = 100;

        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
    }

    public class StoreCameraMediaOptions
    {
        public CameraDevice DefaultCamera { get; set; }

        public string Directory { get; set; }

        public bool SaveToAlbum { get; set; }

        public bool SaveMetaData { get; set; } = true;

        public int CompressionQuality { get; set; } = 100;

        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;

        public int CustomPhotoSize { get; set; } = 100;

        public int? MaxWidthHeight { get; set; }
    }

    public interface IMedia
    {
        bool IsCameraAvailable { get; }

        bool IsTakePhotoSupported { get; }

        bool IsPickPhotoSupported { get; }

        Task<bool> Initialize();

        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);

        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path) => Path = path;

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);

        /// <summary>The file is stored upright already, so it is read as it is.</summary>
        public Stream GetStreamWithImageRotatedForExternalStorage() => GetStream();

        /// <summary>
        /// Does nothing, so GetStream still works afterwards; the real MediaFile throws
        /// ObjectDisposedException once disposed.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class MediaPermissionException : Exception
    {
        public MediaPermissionException()
            : base("Missing permissions for media.")
        {
        }
    }
}
