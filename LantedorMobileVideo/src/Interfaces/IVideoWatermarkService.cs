/*
 * Watermark provider: flags tell when a watermark shows (live, playback, snapshot), an event
 * signals that these conditions changed, and it can build a watermark image for a size or apply
 * one to image bytes, returning bytes.
 */
using System;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.Interfaces {
    public interface IVideoWatermarkService : IDisposable {
        bool ShowWhenVideoIsLive { get; }
        bool ShowWhenVideoIsInPlayback { get; }
        bool ShowInSnapshot { get; }

        event EventHandler ShowConditionsChanged;

        SKImageImageSource CreateWatermark(Size size);
        byte[] ApplyWatermark(byte[] image);
    }
}
