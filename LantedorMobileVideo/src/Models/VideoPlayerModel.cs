/*
 * Gathers what a video view binds to: the latest frame or thumbnail as VideoData, a sorted list of
 * stream details, and the loading and watermark state. The Set methods attach a stream, a
 * stream-info source, a stream selector and a time control. Their events feed VideoData, a details
 * dictionary keyed by display name, and the IsLoading and ShowWatermark notifications. Attaching a
 * stream, and each resume, starts a fire-and-forget thumbnail fetch whose cancellation source is
 * shared with OnDataReceived, so an arriving frame cancels a pending fetch. OnPause detaches every
 * handler and cancels the fetch, and OnResume reattaches them; the watermark service's event is
 * attached only in OnResume.
 */
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.UI.Core.Video;
using Lantedor.Mobile.UI.Core.Video.MJPEG;
using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Mobile.Video.Interfaces.Models;
using Lantedor.Mobile.Windows.Controls.Interfaces;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Helpers;
using SkiaSharp.Views.Forms;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.Models
{
    public class VideoPlayerModel : ModelBase, IVideoPlayerModel
    {
        #region Fields

        private readonly IThumbnailManager _thumbnailManager;
        private readonly IVideoWatermarkService _videoWatermarkService;
        private readonly IVideoSnapshotService _videoSnapshotService;

        private IVideoStream? _videoStream; 
        private IVideoStreamInfo? _videoStreamInfo; 
        private IVideoTimeControl? _videoTime;
        private IVideoStreamSelector? _videoStreamSelector;
        /// <summary>
        /// Belongs to the current thumbnail fetch; ShowThumbnail, OnDataReceived and OnPause each
        /// cancel, dispose and clear it.
        /// </summary>
        private CancellationTokenSource? _tokenSource;
        /// <summary>
        /// Keyed by display name, so sources reporting under the same label share one entry. Set to
        /// null on Dispose.
        /// </summary>
        private ConcurrentDictionary<string, StreamInformationItem>? _streamInfoDict = new ConcurrentDictionary<string, StreamInformationItem>();

        private IVideoData? _videoData;
        /// <summary>
        /// A thumbnail fetch runs only when both this and ThumbnailSourceId are non-empty.
        /// </summary>
        private Guid _thumbnailId = Guid.Empty;
        private Guid _thumbnailSourceId = Guid.Empty;
        private SKImageImageSource? _watermarkImage;
        #endregion

        #region Event

        public event EventHandler StreamChanged;

        #endregion

        #region Properties

        public IVideoData? VideoData
        {
            get => _videoData;
            private set => SetProperty(ref _videoData, value);
        }
        
        /// <summary>
        /// Reports loading until a time control is attached.
        /// </summary>
        public bool IsLoading => _videoTime?.IsLoading ?? true;

        public bool ShowWatermark
        {
            get {
                // With no time control attached, the watermark is never shown.
                if (_videoTime == null) return false;

                // Live video needs only ShowWhenVideoIsLive. Recorded video also needs
                // ShowWhenVideoIsInPlayback and IsPlaying, so paused playback never shows the
                // watermark.
                var isLive = _videoTime.IsLive;
                if (isLive && _videoWatermarkService.ShowWhenVideoIsLive)
                {
                    return true;
                }

// ReSharper disable once InvertIf
                if (!isLive && _videoWatermarkService.ShowWhenVideoIsInPlayback && _videoTime.IsPlaying)
                {
                    return true;
                }
                
                return false;
            }
        }

        public Guid ThumbnailId
        {
            get => _thumbnailId;
            set => SetProperty(ref _thumbnailId, value);
        }

        public Guid ThumbnailSourceId
        {
            get => _thumbnailSourceId;
            set => SetProperty(ref _thumbnailSourceId, value);
        }

        public SKImageImageSource? WatermarkImage
        {
            get => _watermarkImage;
            private set => SetProperty(ref _watermarkImage, value);
        }

        /// <summary>
        /// Builds a new list on every read, ordered by display name, and returns null once Dispose
        /// has cleared the dictionary.
        /// </summary>
        public IList<IInformationItem>? StreamInformations => _streamInfoDict?.Values.OrderBy(value=> value.DisplayName).Cast<IInformationItem>().ToList();
        #endregion

        #region Constructor

        public VideoPlayerModel(IThumbnailManager thumbnailManager, IVideoWatermarkService videoWatermarkService, IVideoSnapshotService videoSnapshotService)
        {
            _thumbnailManager = thumbnailManager;
            _videoWatermarkService = videoWatermarkService;
            _videoSnapshotService = videoSnapshotService;
        }

        #endregion

        #region Public Methods

        public async Task ProcessSnapshot(byte[]? snapshot)
        {
            // A null snapshot is only traced and nothing is passed on.
            if (snapshot == null)
            {
                Application.Current.Trace("Debug", "Error: Unable to take snapshot", string.Empty, this);
            }
            else
            {
                try
                {
                    // Watermarking here depends only on ShowInSnapshot, not on the live or
                    // playback conditions behind ShowWatermark.
                    var isWatermarkShowConditionMet = _videoWatermarkService.ShowInSnapshot;
                    var fileContent = isWatermarkShowConditionMet ? _videoWatermarkService.ApplyWatermark(snapshot) : snapshot;

                    await _videoSnapshotService.ProcessSnapshot(fileContent);
                }
                catch (ArgumentException ex)
                {
                    // Only ArgumentException is caught; any other exception from the watermark or
                    // snapshot service reaches the caller.
                    Application.Current.Trace("Error", "Unable to apply watermark or save to the phone", ex, this);
                }
            }
        }

        public void SetRenderedSize(Size size)
        {
            // Example: a 1280 by 720 render area is stored as "1280x720" under the
            // render-resolution label, and a watermark image is created for that same size.
            AddOrUpdateStreamInformation(ResourcesProvider.GetString("STE_LABEL_VIDEOINFO_RENDERRESOLUTION"), $"{size.Width}x{size.Height}");
            WatermarkImage = _videoWatermarkService.CreateWatermark(size);
        }

        public void SetStreamSource(IVideoStream videoStream)
        {
            // Handlers leave the old stream before it is replaced, and subscribing to the new one
            // also restarts the thumbnail fetch.
            UnsubscribeFromVideoStream();
            _videoStream = videoStream;
            SubscribeToVideoStream();
        }

        public void SetStreamInfoSource(IVideoStreamInfo videoStreamInfo)
        {
            // Detaches from the previous source first, so its changes stop updating this list.
            if (_videoStreamInfo != null)
            {
                _videoStreamInfo.InfoChanged -= OnVideoStreamInfoChanged;
            }

            _videoStreamInfo = videoStreamInfo;
            _videoStreamInfo.InfoChanged += OnVideoStreamInfoChanged;

            // Copies in the values already available, so the list fills without waiting for an
            // InfoChanged event.
            foreach (var keyValue in _videoStreamInfo.GetAllInformations())
            {
                AddOrUpdateStreamInformation(keyValue.Key, keyValue.Value);
            }
        }

        public void SetVideoTimeSource(IVideoTimeControl videoTime)
        {
            if (_videoTime != null)
            {
                _videoTime.IsLiveChanged -= OnIsLiveChanged;
                _videoTime.IsLoadingChanged -= OnIsLoadingChanged;
            }

            _videoTime = videoTime;
            _videoTime.IsLiveChanged += OnIsLiveChanged;
            _videoTime.IsLoadingChanged += OnIsLoadingChanged;
            // Both properties depend on the new control, so they are raised right away.
            RaisePropertyChanged(nameof(ShowWatermark));
            RaisePropertyChanged(nameof(IsLoading));
        }

        public void SetStreamSelector(IVideoStreamSelector streamSelector)
        {
            UnsubscribeFromStreamSelector();
            _videoStreamSelector = streamSelector;
            SubscribeToStreamSelector();
        }
        #endregion

        #region Protected Methods

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // After this, the dictionary is null: later info updates are traced and dropped,
                // and StreamInformations returns null.
                _videoStream = null;
                _videoTime = null;
                _streamInfoDict?.Clear();
                _streamInfoDict = null;
            }

            base.Dispose(disposing);
        }

        /// <inheritdoc />
        protected override void OnPause()
        {
            base.OnPause();
            UnsubscribeFromVideoStream();
            UnsubscribeFromStreamSelector();

            if (_videoTime != null)
            {
                _videoTime.IsLiveChanged -= OnIsLiveChanged;
                _videoTime.IsLoadingChanged -= OnIsLoadingChanged;
            }

            if (_videoStreamInfo != null)
            {
                _videoStreamInfo.InfoChanged -= OnVideoStreamInfoChanged;
            }

            _videoWatermarkService.ShowConditionsChanged -= OnVideoWatermarkShowConditionsChanged;

            // Cancels a pending thumbnail fetch; OnResume starts a new one through
            // SubscribeToVideoStream.
            _tokenSource?.Cancel();
            _tokenSource?.Dispose();
            _tokenSource = null;
        }

        /// <inheritdoc />
        protected override void OnResume()
        {
            base.OnResume();
            SubscribeToVideoStream();
            SubscribeToStreamSelector();
            _videoWatermarkService.ShowConditionsChanged += OnVideoWatermarkShowConditionsChanged;

            if (_videoTime != null)
            {
                _videoTime.IsLiveChanged += OnIsLiveChanged;
                _videoTime.IsLoadingChanged += OnIsLoadingChanged;
            }

            if (_videoStreamInfo != null)
            {
                _videoStreamInfo.InfoChanged += OnVideoStreamInfoChanged;
            }
        }

        /// <inheritdoc />
        public override void RaiseAllProperties()
        {
            base.RaiseAllProperties();
            RaisePropertyChanged(nameof(IsLoading));
            RaisePropertyChanged(nameof(ShowWatermark));
            RaisePropertyChanged(nameof(StreamInformations));
        }
        #endregion

        #region Private Methods

        private void AddOrUpdateStreamInformation(StreamInfoKey streamInfoKey, string? value)
        {
            // Keys without a mapped label convert to an empty string, so all of them share one
            // entry.
            AddOrUpdateStreamInformation(ConvertStreamInfoKeyToDisplayName(streamInfoKey), value);
        }
        private void AddOrUpdateStreamInformation(string displayName, string? value)
        {
            if (_streamInfoDict == null)
            {
                Application.Current.Trace("Debug", "Unable to AddOrUpdateStreamInformation", "_streamInfoDict is null", this);
                return;
            }

            // An existing item has its Value set in place, which raises the item's own change; the
            // list notification below fires in both cases.
            if (_streamInfoDict.TryGetValue(displayName, out var informationItem))
            {
                informationItem.Value = value;
            }
            else
            {
                informationItem = new StreamInformationItem
                {
                    DisplayName = displayName,
                    Value = value
                };

                // If another thread added the same name since the lookup, TryAdd returns false and
                // this new item is dropped.
                _streamInfoDict.TryAdd(displayName, informationItem);
            }

            RaisePropertyChanged(nameof(StreamInformations));
        }

        private void OnDataReceived(object? sender, IVideoData videoData)
        {
            // A real frame cancels any pending thumbnail fetch before it replaces VideoData.
            _tokenSource?.Cancel();
            _tokenSource?.Dispose();
            _tokenSource = null;
            VideoData = videoData;
        }

        private void OnIsLiveChanged(object sender, bool isLive)
        {
            RaisePropertyChanged(nameof(ShowWatermark));
        }

        private void OnIsLoadingChanged(object sender, bool isLoading)
        {
            RaisePropertyChanged(nameof(IsLoading));
        }

        private void SubscribeToVideoStream()
        {
            // The thumbnail fetch starts even when no stream is attached; its exceptions are
            // traced, not awaited.
            ShowThumbnail().OnException(exc => Application.Current.Trace("Information", "Exception while fetching video thumbnail", exc)).FireAndForget();

            if (_videoStream == null) return;
            _videoStream.DataReceived += OnDataReceived;
            _videoStream.StreamStarted += OnStreamStarted;
        }

        private void UnsubscribeFromVideoStream()
        {
            if (_videoStream == null) return;
            _videoStream.DataReceived -= OnDataReceived;
            _videoStream.StreamStarted -= OnStreamStarted;
        }

        private void SubscribeToStreamSelector()
        {
            if (_videoStreamSelector != null)
            {
                _videoStreamSelector.CurrentStreamMetadataChanged += OnMetaDataChanged;
                // Pushes the selector's current metadata immediately, so the stream resolution
                // appears without waiting for a change.
                OnMetaDataChanged(null, _videoStreamSelector.CurrentStreamMetadata);
            }
        }

        private void UnsubscribeFromStreamSelector()
        {
            if (_videoStreamSelector != null)
            {
                _videoStreamSelector.CurrentStreamMetadataChanged -= OnMetaDataChanged;
            }
        }

        private void OnStreamStarted(object? sender, EventArgs e)
        {
            // Re-raised with this model as sender and null event arguments.
            StreamChanged?.Invoke(this, null);
        }

        private void OnVideoStreamInfoChanged(object? sender, StreamInfoKey streamInfoKey)
        {
            // With no info source attached, the value is null and is stored as null.
            var info = _videoStreamInfo?.GetInfo(streamInfoKey);
            AddOrUpdateStreamInformation(streamInfoKey, info);
        }

        private void OnVideoWatermarkShowConditionsChanged(object? sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(ShowWatermark));
        }

        private void OnMetaDataChanged(object? sender, VideoMetadata? metaData)
        {
            // Null metadata leaves any existing stream-resolution entry unchanged.
            if (metaData.HasValue)
            {
                AddOrUpdateStreamInformation(ResourcesProvider.GetString("STE_LABEL_VIDEOINFO_STREAMRESOLUTION"), $"{metaData.Value.ResolutionWidth}x{metaData.Value.ResolutionHeight}");
            }
        }

        private string ConvertStreamInfoKeyToDisplayName(StreamInfoKey streamInfoKey)
        {
            // Each key maps to a localized resource string; keys not listed give an empty string.
            return streamInfoKey switch
            {
                StreamInfoKey.BitRate => ResourcesProvider.GetString("STR_BITRATE"),
                StreamInfoKey.FrameRate => ResourcesProvider.GetString("STR_FAMERATE"),
                StreamInfoKey.Speed => ResourcesProvider.GetString("STR_SPEED"),
                StreamInfoKey.State => ResourcesProvider.GetString("STR_STATE"),
                StreamInfoKey.StreamingStatus => ResourcesProvider.GetString("STR_STATUS"),
                StreamInfoKey.VideoFormat => ResourcesProvider.GetString("STE_VIDEO_FORMAT"),
                StreamInfoKey.StreamUsage => ResourcesProvider.GetString("STE_LABEL_H264_STREAM_USAGE"),
                StreamInfoKey.ReceptionDelay => ResourcesProvider.GetString("STE_LABEL_VIDEOINFO_LATENCY"),
                _ => string.Empty
            };
        }

// ReSharper disable once AsyncConverter.AsyncAwaitMayBeElidedHighlighting
        private async Task ShowThumbnail()
        {
            // Cancels any earlier fetch; the field is then either replaced or, on an early return,
            // left empty.
            _tokenSource?.Cancel();
            _tokenSource?.Dispose();
            _tokenSource = null;

            if(ThumbnailId == Guid.Empty || ThumbnailSourceId == Guid.Empty) { return; }

            // A fresh source for each fetch, so cancelling it affects only this request.
            _tokenSource = new CancellationTokenSource();

            try
            {

                // This token is the one that OnDataReceived, OnPause and the next ShowThumbnail
                // call cancel.
                var thumbnailData = await _thumbnailManager.FetchThumbnailAsync(new ThumbnailRequest(ThumbnailSourceId, ThumbnailId), _tokenSource.Token);

                // A null result leaves VideoData as it was.
                if (thumbnailData != null)
                {
                    // The bytes are wrapped as MJPEGVideoData and published through VideoData, the
                    // same property real frames use.
                    VideoData = new MJPEGVideoData(thumbnailData);
                }

            }
            catch (Exception exc)
            {
                Application.Current.Trace("Information", "Exception while fetching video thumbnail", exc);
            }
        }
        #endregion

        #region Helper Class

        /// <summary>
        /// Bindable entry in the details list; its label and value each raise their own change
        /// notifications.
        /// </summary>
        private class StreamInformationItem : Bindable, IInformationItem
        {
            private string? _displayName;
            private string? _value;

            public string? DisplayName
            {
                get => _displayName;
                set => SetProperty(ref _displayName, value);
            }

            public string? Value
            {
                get => _value;
                set => SetProperty(ref _value, value);
            }

            /// <summary>
            /// Equal only to another StreamInformationItem with the same DisplayName and Value,
            /// compared ordinally; any other IInformationItem implementation compares unequal.
            /// </summary>
            public bool Equals(IInformationItem? other)
            {
                if (other is StreamInformationItem informationItem)
                {
                    if (informationItem.DisplayName != this.DisplayName)
                    {
                        return false;
                    }
                    else if (informationItem.Value != this.Value)
                    {
                        return false;
                    }

                    return true;
                }

                return false;
            }
        }
        #endregion

    }
}
