/*
 * Connects a video player model to a renderer and a video feed. It hands a feed's stream, time
 * control and stream info to the model, passes each new frame from the model to the renderer, and
 * applies the feed's errors and metadata to its own properties or to the renderer. Renderer events
 * go the other way, sending size changes and snapshots into the model. Changes to the model's
 * stream information refresh the overlay on the UI thread. RenderVideoFeed, the navigation hooks
 * and Destroy attach and detach these event handlers.
 */
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.UI.Core.Video;
using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Mobile.Video.Interfaces.Models;
using Lantedor.Mobile.Video.Interfaces.ViewModels;
using Lantedor.Mobile.Video.VideoFeedBehaviors;
using Lantedor.Mobile.Windows.Controls.Interfaces;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.Controls.ViewModels
{
    public class VideoPlayerViewModel : ViewModelBase<IVideoPlayerModel>, IVideoPlayerViewModel
    {
        IVideoFeed _videoFeed;
        bool _showStreamInfo;
        IVideoRenderer _videoRenderer;
        string _errorMessage;
        string _errorMessageDetails;
        bool _isZoomable;
        IOverlayInformationViewModel _streamInfoViewModel;

        /// <summary>
        /// Setting a new renderer subscribes it to resolution and snapshot events; setting the same
        /// instance again does nothing, so its handlers are not added twice. Destroy is where these
        /// handlers are removed.
        /// </summary>
        internal IVideoRenderer VideoRenderer
        {
            get => _videoRenderer;
            set
            {
                if (_videoRenderer == value) return;

                _videoRenderer = value;
                _videoRenderer.ResolutionChanged += OnResolutionChanged;
                _videoRenderer.SnapshotReceived += OnSnapshotReceived;
            }
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }

        public string ErrorMessageDetails
        {
            get => _errorMessageDetails;
            set => SetProperty(ref _errorMessageDetails, value);
        }

        /// <summary>
        /// Model-backed flags read false, and the watermark image null, while no model is set.
        /// </summary>
        public bool IsLoading => Model?.IsLoading ?? false;

        public bool IsZoomable
        {
            get => _isZoomable;
            set => SetProperty(ref _isZoomable, value);
        }

        public IOverlayInformationViewModel StreamInfoViewModel
        {
            get => _streamInfoViewModel;
            set
            {
                // After a new overlay is stored, the callback applies the last requested
                // visibility to it, so a replaced overlay keeps the current show/hide state.
                SetProperty(ref _streamInfoViewModel,
                            value,
                            () => SetStreamInfoVisibility(_showStreamInfo));
            }
        }

        public bool ShowWatermark => Model?.ShowWatermark ?? false;

        public SkiaSharp.Views.Forms.SKImageImageSource WatermarkImage => Model?.WatermarkImage;

        /// <summary>
        /// Both thumbnail ids read and write straight through to Model, with no null check.
        /// </summary>
        public Guid ThumbnailId
        {
            get => Model.ThumbnailId;
            set => Model.ThumbnailId = value;
        }

        public Guid ThumbnailSourceId
        {
            get => Model.ThumbnailSourceId;
            set => Model.ThumbnailSourceId = value;
        }

        public VideoPlayerViewModel()
        {
        }

        /// <summary>
        /// Handlers from the previous feed and the model's StreamChanged are removed first, so
        /// switching feeds never leaves stale or duplicate subscriptions. A null feed returns right
        /// after this with everything detached.
        /// </summary>
        public void RenderVideoFeed(IVideoFeed videoFeed)
        {
            // Unsuscribe events
            if (_videoFeed != null)
            {
                _videoFeed.CurrentStreamMetadataChanged -= OnVideoFeedMetadataChanged;
                _videoFeed.GetBehavior<VideoFeedErrorHandlingBehavior>().ErrorMessageChanged -= OnVideoFeedErrorMessageChanged;
            }

            Model.StreamChanged -= OnStreamChanged;

            _videoFeed = videoFeed;

            if (_videoFeed == null)
                return;

            // StreamChanged is re-attached only after the new source is set, so a change raised
            // while the source is being set does not flush the renderer.
            SetStreamingSource(videoFeed);

            Model.StreamChanged += OnStreamChanged;

            SetVideoTimeSource(videoFeed);

            SetStreamingInfoSource(videoFeed.StreamInfo);

            Model.SetStreamSelector(videoFeed);

            // Subscribe to events
            _videoFeed.CurrentStreamMetadataChanged += OnVideoFeedMetadataChanged;
            _videoFeed.GetBehavior<VideoFeedErrorHandlingBehavior>().ErrorMessageChanged += OnVideoFeedErrorMessageChanged;

            // The feed's current error state is copied now, because ErrorMessageChanged only
            // reports later changes.
            ErrorMessage = _videoFeed.GetBehavior<VideoFeedErrorHandlingBehavior>().ErrorMessage;
            ErrorMessageDetails = _videoFeed.GetBehavior<VideoFeedErrorHandlingBehavior>().ErrorDetails;

            // Applies the feed's current aspect ratio right away, with a null sender, instead of
            // waiting for the next metadata change.
            OnVideoFeedMetadataChanged(null, _videoFeed.CurrentStreamMetadata);
        }

        public void SetStreamingSource(IVideoStream videoStream)
        {
            Model.SetStreamSource(videoStream);
        }

        public void SetStreamingInfoSource(IVideoStreamInfo videoStreamInfo)
        {
            Model.SetStreamInfoSource(videoStreamInfo);
        }

        public void SetVideoTimeSource(IVideoTimeControl videoTime)
        {
            Model.SetVideoTimeSource(videoTime);
        }

        public void SetStreamInfoVisibility(bool showStreamInfo)
        {
            // The flag is kept even when there is no overlay yet, so an overlay assigned later
            // picks up this state.
            _showStreamInfo = showStreamInfo;
            if (StreamInfoViewModel != null)
            {
                StreamInfoViewModel.IsVisible = showStreamInfo;
            }
        }

        public void SaveSnapshot()
        {
            // Does nothing without a renderer; the image comes back later through SnapshotReceived
            // and goes on to Model.ProcessSnapshot.
            _videoRenderer?.RequestSnapshot();
        }

        public void ToggleStreamInfoVisibility()
        {
            SetStreamInfoVisibility(!_showStreamInfo);
        }

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);

            // We need to resubscribe to stream events since they were deactivated in the OnNavigatedFrom method
            if (parameters.IsNavigatingBack)
            {
                // Handlers are restored only when navigating back. A forward navigation to this
                // page leaves them as RenderVideoFeed set them.
                Model.StreamChanged += OnStreamChanged;
                if (_videoFeed != null)
                {
                    _videoFeed.CurrentStreamMetadataChanged += OnVideoFeedMetadataChanged;
                }
            }
        }

        public override async Task OnNavigatedFrom(NavigationParameters parameters)
        {
            await base.OnNavigatedFrom(parameters);

            // Only stream and metadata handlers are detached here; the error-message handler stays
            // attached while the page is away.
            Model.StreamChanged -= OnStreamChanged;
            if (_videoFeed != null)
            {
                _videoFeed.CurrentStreamMetadataChanged -= OnVideoFeedMetadataChanged;
            }
        }

        protected override void OnModelPropertyChanged(string propertyName)
        {
            base.OnModelPropertyChanged(propertyName);

            switch (propertyName)
            {
                case nameof(IVideoPlayerModel.VideoData):
                    // Each new frame on the model is pushed to the renderer, if one is attached.
                    VideoRenderer?.Render(Model.VideoData);
                    return;
                case nameof(IVideoPlayerModel.StreamInformations):
                    // The overlay update runs on the main thread, and Model is checked again
                    // inside, since it may have been cleared before the queued action runs.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (Model != null)  StreamInfoViewModel?.SetInformations(Model.StreamInformations);
                    });
                    return;
            }
        }

        void OnVideoFeedErrorMessageChanged(object sender, VideoErrorMessageArgs videoErrorArgs)
        {
            ErrorMessage = videoErrorArgs.Message;
            ErrorMessageDetails = videoErrorArgs.Details;
        }

        void OnResolutionChanged(object sender, Size size)
        {
            Model?.SetRenderedSize(size);
        }

        void OnStreamChanged(object sender, EventArgs e)
        {
            // Flushing on a stream switch drops frames that were still queued from the previous
            // stream.
            VideoRenderer?.Flush();
        }

        void OnVideoFeedMetadataChanged(object sender, VideoMetadata? videoMetadata)
        {
            // Null metadata is ignored, so the renderer keeps its last aspect ratio.
            if (videoMetadata.HasValue)
            {
                _videoRenderer?.SetAspectRatio(videoMetadata.Value.AspectRatio);
            }
        }

        void OnSnapshotReceived(object sender, byte[] snapshot)
        {
            Xamarin.Forms.Application.Current.Trace("Debug", "Snapshot received", string.Empty, this);
            Model?.ProcessSnapshot(snapshot);
        }

        protected override void Destroy(bool destroying)
        {
            try
            {
                // When destroying is false nothing is detached or disposed; the finally block
                // still calls the base.
                if (!destroying)
                    return;

                Model.StreamChanged -= OnStreamChanged;
                if (_videoRenderer != null)
                {
                    _videoRenderer.ResolutionChanged -= OnResolutionChanged;
                    _videoRenderer.SnapshotReceived -= OnSnapshotReceived;

                    _videoRenderer.Dispose();
                    // Clearing the field makes SaveSnapshot and the metadata handler no-ops after
                    // disposal.
                    _videoRenderer = null;
                }
            }
            finally
            {
                base.Destroy(destroying);
            }
        }
    }
}
