// A stand-in for the phone's picture store on this machine: a snapshot taken from video is saved
// as a file in the program's "Pictures" folder and shown as a line with its size; the players
// learn the result as the Android service tells them, by VideoSnapshotProcessedEvent.
using System;
using System.IO;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Video.Interfaces;
using SkiaSharp;
using Xamarin.Essentials;

namespace AndroidHost
{
    public sealed class VideoSnapshotService : IVideoSnapshotService
    {
        private readonly IEventAggregator _eventAggregator;

        public VideoSnapshotService(IEventAggregator eventAggregator) => _eventAggregator = eventAggregator;

        public async Task<bool> ProcessSnapshot(byte[] snapshot)
        {
            using var codec = snapshot == null ? null : SKCodec.Create(new MemoryStream(snapshot));
            if (codec != null)
            {
                var folder = Directory.CreateDirectory(Path.Combine(FileSystem.AppDataDirectory, "Pictures")).FullName;
                var file = Path.Combine(folder, $"Snapshot_{DateTime.Now:yyyyMMdd_HHmmss_fff}.{codec.EncodedFormat.ToString().ToLowerInvariant()}");
                await File.WriteAllBytesAsync(file, snapshot);
                MainActivity.Current?.Screen.WriteLine($"snapshot: {file} {codec.Info.Width}x{codec.Info.Height}");
            }

            _eventAggregator.GetEvent<VideoSnapshotProcessedEvent>().Publish(codec != null);
            return codec != null;
        }
    }
}
