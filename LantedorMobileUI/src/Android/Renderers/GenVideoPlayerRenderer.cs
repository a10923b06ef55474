/*
 * Android renderer that hosts whatever native view a GenVideoPlayer announces through its
 * RenderingViewReady event. OnElementChanged moves the subscription from the old player to the new
 * one and asks the new player to Flush. Each announced view then replaces the previous child on
 * the main thread through SetNativeControl. Dispose sets a flag that this queued main-thread work
 * checks, so a view arriving after disposal is never attached.
 */
using Android.App;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.UI.Core.Video.Common;
using Lantedor.Mobile.UI.Log;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;
using XForm = Xamarin.Forms.View;

namespace Lantedor.Mobile.UI.Android.Renderers
{
    /// <summary>
    /// This renderer should have no concern about its implementation <see cref="GenVideoPlayer"/>.
    /// </summary>
    public class GenVideoPlayerRenderer : ViewRenderer
    {
        #region Fields

        private AView _renderingView;
        private bool _isDisposed;

        #endregion

        #region Properties

        /// <summary>
        /// Represent the view as the underlying <see cref="GenVideoPlayer"/>.
        /// </summary>
        private GenVideoPlayer VideoPlayer => Element as GenVideoPlayer;

        #endregion

        #region Constructors

        public GenVideoPlayerRenderer(global::Android.Content.Context context) : base(context)
        {
        }

        #endregion

        /// <inheritdoc />
        protected override void OnElementChanged(ElementChangedEventArgs<XForm> elementChangedArgs)
        {
            base.OnElementChanged(elementChangedArgs);

            // Unsubscribe from the old model.
            if (elementChangedArgs.OldElement != null && elementChangedArgs.OldElement is GenVideoPlayer oldGenVideoPlayer)
            {
                UnsubscribeVideoPlayer(oldGenVideoPlayer);
            }

            // Assign and subscribe to the new model.
            if (elementChangedArgs.NewElement != null && elementChangedArgs.NewElement is GenVideoPlayer genVideoPlayer)
            {
                SubscribeVideoPlayer(genVideoPlayer);

                // Request a refresh of the image to force re-draw
                genVideoPlayer.Flush();
            }
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // The flag is set before anything else, even on finalizer-driven disposal, because
            // work already posted by OnRenderingViewChanged may still run later and checks it.
            _isDisposed = true;
            // Perform cleanup only when explicit dispose from the consumers.
            if (disposing)
            {
                // Removing the handler stops the player from holding this renderer through its
                // event and from sending it further views.
                UnsubscribeVideoPlayer(VideoPlayer);
            }

            base.Dispose(disposing);
        }

        #region Private Methods

        private void SubscribeVideoPlayer(GenVideoPlayer videoPlayer)
        {
            videoPlayer.RenderingViewReady += OnRenderingViewChanged;
        }

        private void UnsubscribeVideoPlayer(GenVideoPlayer videoPlayer)
        {
            videoPlayer.RenderingViewReady -= OnRenderingViewChanged;
        }

        private void OnRenderingViewChanged(object sender, object renderingView)
        {
            // RenderingViewReady may be raised on any thread, and Android views may only be added
            // or removed on the UI thread. The dispose check sits inside the posted work because
            // disposal can happen between posting and running.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (_isDisposed)
                    return;

                if (_renderingView != null)
                {
                    // The previous view is detached first so that at most one rendering view is a
                    // child of this renderer at a time.
                    RemoveView(_renderingView);
                }

                // A value that is not an Android view, including null, leaves the renderer with no
                // native control once the old one has been removed.
                _renderingView = renderingView as AView;
                if (_renderingView != null)
                {
                    SetNativeControl(_renderingView);
                }
            });
        }

        #endregion
    }
}
