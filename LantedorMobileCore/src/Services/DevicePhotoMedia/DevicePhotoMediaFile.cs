/*
 * Wraps a plugin MediaFile, created only inside this assembly, and hands its image out as bytes.
 * Dispose and the finalizer both release the wrapped file.
 */
using System;
using System.IO;
using Plugin.Media.Abstractions;

namespace Lantedor.Mobile.Core.Services.DevicePhotoMedia
{
    public class DevicePhotoMediaFile : IDisposable
    {
        private readonly MediaFile _mediaFile;

        internal DevicePhotoMediaFile(MediaFile mediaFile)
        {
            _mediaFile = mediaFile;
        }

        ~DevicePhotoMediaFile()
        {
            Dispose();
        }

        public void Dispose()
        {
            _mediaFile?.Dispose();
        }

        public byte[] ToByteArray()
        {
            // A wrapper built around a null file yields null rather than throwing.
            if (_mediaFile == null)
            {
                return null;
            }

            // Rewinds the plugin's rotated stream to position 0 so the copy holds the whole image.
            var streamOriginal = _mediaFile.GetStreamWithImageRotatedForExternalStorage();
            using var streamCloned = new MemoryStream();

            streamOriginal.Position = 0;
            streamOriginal.CopyTo(streamCloned);

            return streamCloned.ToArray();
        }
    }
}
