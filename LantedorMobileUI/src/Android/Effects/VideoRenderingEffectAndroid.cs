/*
 * Shows frames bound to VideoRenderingEffect.CurrentFrame in the element's native ImageView. A
 * frame may be a Bitmap or encoded image bytes, which are decoded asynchronously. The result is
 * set on the main thread and then disposed. Changes to CurrentFrame that arrive while a frame is
 * still rendering are skipped. The OnFrameSizeChanged command runs only when the frame's
 * dimensions differ from the last ones shown.
 */
using System.ComponentModel;
using Android.Graphics;
using Android.Widget;
using Lantedor.Mobile.UI.Android.Effects;
using Lantedor.Mobile.UI.Core.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Size = Xamarin.Forms.Size;

[assembly: ExportEffect(typeof(VideoRenderingEffectAndroid), nameof(VideoRenderingEffect))]

namespace Lantedor.Mobile.UI.Android.Effects
{
    /// <inheritdoc />
    public class VideoRenderingEffectAndroid : PlatformEffect
    {
        /// <summary>
        /// True from the start of OnCurrentFrameChanged until its posted action finishes; frame
        /// changes seen in between are dropped, not queued.
        /// </summary>
        private bool _isRenderingCurrentFrame;
        private Size _previousFrameSize;

        /// <inheritdoc />
        protected override void OnAttached()
        {
            // Shows any frame already set when the effect attaches.
            OnCurrentFrameChanged(VideoRenderingEffect.GetCurrentFrame(Element));
        }

        /// <inheritdoc />
        protected override void OnDetached()
        {
        }

        /// <inheritdoc />
        protected override void OnElementPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnElementPropertyChanged(args);
            if (args.PropertyName == VideoRenderingEffect.CurrentFrameProperty.PropertyName && !_isRenderingCurrentFrame)
            {
                OnCurrentFrameChanged(VideoRenderingEffect.GetCurrentFrame(Element));
            }
        }

        /// <summary>
        /// Runs as async void, so callers return before decoding finishes.
        /// </summary>
        private async void OnCurrentFrameChanged(object frameData)
        {
            if (Control == null || frameData == null)
            {
                return;
            }

            _isRenderingCurrentFrame = true;
            Bitmap frame = null;
            // Any other type leaves frame null; the flag is still cleared by the posted action.
            if (frameData is Bitmap bitmap)
            {
                frame = bitmap;
            }
            else if (frameData is byte[] frameBytes)
            {
                var frameCompressed = await BitmapFactory.DecodeByteArrayAsync(frameBytes, 0, frameBytes.Length);
                frame = frameCompressed;
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                var imageView = Control as ImageView;

                try
                {
                    if (frame != null)
                    {
                        imageView?.SetImageBitmap(frame);
                        var frameSize = new Size(frame.Width, frame.Height);

                        // Struct equality: 1280 x 720 after 1280 x 720 does not run the command,
                        // while 720 x 1280 does.
                        if (!frameSize.Equals(_previousFrameSize))
                        {
                            VideoRenderingEffect.GetOnFrameSizeChangedCommand(Element)?.Execute(frameSize);
                            _previousFrameSize = frameSize;
                        }
                    }
                }
                catch (System.ObjectDisposedException)
                {
                }
                finally
                {
                    _isRenderingCurrentFrame = false;
                    // The bitmap is disposed after it is shown, whether it was decoded here or
                    // came in as the bound value.
                    frame?.Dispose();
                }
            });
        }
    }
}
