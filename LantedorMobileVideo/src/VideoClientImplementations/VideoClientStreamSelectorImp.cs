using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.Client.Video;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.UI.Core.Video;
using Lantedor.Mobile.Video.BroadcastEvents;
using Lantedor.Mobile.Video.Extensions;
using Lantedor.Mobile.Video.Helpers;
using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Media.Gateway.Client.Args;
using Lantedor.Media.Gateway.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Xamarin.Forms;
using VideoClient = Lantedor.Media.Gateway.Client.VideoClient;

namespace Lantedor.Mobile.Video.VideoClientImplementations;

internal class VideoClientStreamSelectorImp : VideoClientImpBase, IVideoClientStreamSelectorImp
{
    private const int H264ReceptionDelayThresholdInMS = 5000;
    private readonly Mobile.Interfaces.Services.IWorkspaceSecurityCenterClient _scClient;
    private readonly IConnectivityService _connectivityService;

    private readonly IList<VideoMetadata> _availableH264Streams = new List<VideoMetadata>();
    private readonly IList<VideoMetadata> _availableMJPEGStreams = new List<VideoMetadata>();
    private readonly ConcurrentDictionary<VideoMetadata, IList<VideoStreamUsage>>
        _videoMetadataToStreamUsageMapping =
            new ConcurrentDictionary<VideoMetadata, IList<VideoStreamUsage>>();

    private readonly ISupportedVideoStreamService _supportedVideoStreamService;

    private Data.PlayerId _playerId;
    private ICameraEntity _cameraEntity;
    private bool _isTimeDriftingAndCantFindLowerBitrateStream;
    private bool _isRequestingForANewVideoSource;
    private bool _bHasValidStreamFormat = true;
    private bool _videoClientBuildRequestedForTaskException;
    private bool _shouldLoadVideo;
    private VideoMetadata? _currentStream;
    private Guid _videoSourceId;

    public event EventHandler<bool> HasValidStreamFormatChanged;
    public event EventHandler<VideoFeedStartSourceError> StartSourceExceptionThrown;
    public event EventHandler<VideoMetadata?> CurrentStreamMetadataChanged;
    public event EventHandler AutomaticStreamSelectionUnavailable;
    public event EventHandler<Guid> VideoSourceLoaded;

    public VideoStreamSelectionStrategy VideoStreamSelectionStrategy { get; set; }

    public bool HasValidStreamFormat
    {
        get => _bHasValidStreamFormat;
        private set
        {
            // The event is raised only on an actual change.
            if (_bHasValidStreamFormat == value) return;
            _bHasValidStreamFormat = value;
            HasValidStreamFormatChanged?.Invoke(this, _bHasValidStreamFormat);
        }
    }

    public VideoMetadata? CurrentStreamMetadata
    {
        get => _currentStream;
        private set
        {
            // Unlike HasValidStreamFormat, this raises the event on every assignment, even when
            // the value is unchanged.
            _currentStream = value;
            CurrentStreamMetadataChanged?.Invoke(this, _currentStream);
        }
    }

    public Guid VideoSourceId
    {
        get => _videoSourceId;
        private set => _videoSourceId = value;
    }

    public double MaxFrameRate => _playerId.FrameRate;

    public VideoClientStreamSelectorImp(Mobile.Interfaces.Services.IWorkspaceSecurityCenterClient scClient, IConnectivityService connectivityService,
        IEventAggregator eventAggregator, ISupportedVideoStreamService supportedVideoStreamService) : base(eventAggregator)
    {
        _scClient = scClient;
        _connectivityService = connectivityService;
        _supportedVideoStreamService = supportedVideoStreamService;
    }

    #region Dispose
    /// <inheritdoc/>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _connectivityService.ConnectivityModified -= OnConnectivityModified;
            _connectivityService.Dispose();
            _supportedVideoStreamService?.Dispose();
            // Publishing the kill request asks for the current client to be torn down together
            // with this selector.
            EventAggregator
                .GetEvent<VideoClientKillRequestEvent>()
                .Publish(new VideoClientKillRequestPayload { VideoClient = VideoClient });
        }

        base.Dispose(disposing);
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Set the current camera that will serve the video feed.
    /// </summary>
    /// <param name="videoSourceId">The id of the camera entity.</param>
    public void SetVideoSource(Guid videoSourceId)
    {
        // Setting the same camera again, or Guid.Empty, leaves _shouldLoadVideo untouched, so no
        // reload is triggered.
        if (videoSourceId == default || _playerId.Camera == videoSourceId)
        {
            return;
        }

        _shouldLoadVideo = true;
        _playerId.Camera = videoSourceId;
    }

    /// <summary>
    /// Start the acquisition of the video feed from the current camera.
    /// </summary>
    /// <param name="cancellationToken">Use this token if you need to cancel the loading</param>
    public async Task LoadVideoSourceAsync(CancellationToken? cancellationToken = default)
    {
        if (!_shouldLoadVideo)
           return;

        // A null token counts as never cancelled.
        Func<bool> isTokenCancelled = () => cancellationToken is { IsCancellationRequested: true };

        if (_supportedVideoStreamService.SupportedVideoFormats.Count == 0)
        {
            await _supportedVideoStreamService.InitializeAsync();
        }

        if (isTokenCancelled())
            return;

        if (_cameraEntity?.Id != _playerId.Camera)
        {
            _cameraEntity = await _scClient.GetEntityAsync<CameraEntity>(_playerId.Camera);
            _availableH264Streams.Clear();
            _availableMJPEGStreams.Clear();
        }

        if (isTokenCancelled())
            return;

        // Stream lists are fetched only when both are empty. They are emptied when SetVideoSource
        // switches to another camera, so the new camera's streams are fetched.
        if (_availableH264Streams.Count == 0 && _availableMJPEGStreams.Count == 0)
        {
            await GetAvailableCameraStreamUsagesAsync(_cameraEntity);
        }

        if (isTokenCancelled())
            return;

        _shouldLoadVideo = false;

        // A valid format exists if a stream the device plays was chosen (a federated camera gives
        // its own usage), or if MJPEG is supported. With MJPEG, a build is still possible by
        // forcing that format.
        UpdateStreamToUse();
        HasValidStreamFormat = CurrentStreamMetadata != null || _cameraEntity.IsFederated ||
                                _supportedVideoStreamService.IsFormatSupported(VideoCompression.MJPEG);
        if (HasValidStreamFormat)
        {
            // The subscription is only added here. A second load with a valid format adds the
            // handler again, so it then runs once for each load.
            _connectivityService.ConnectivityModified += OnConnectivityModified;
        }

        // SubscribeToVideoClient uses this flag to raise VideoSourceLoaded once, for the first
        // client built after a load.
        _isRequestingForANewVideoSource = true;
        RequestVideoClientBuild();
    }

    /// <summary>
    /// Select the stream to use based on the current connectivity.
    /// Rebuild the video client if the stream to use has changed
    /// </summary>
    /// <param name="videoStreamSelectionStrategy"></param>
    /// <param name="maxFrameRate"></param>
    public void SelectStreamBasedOn(VideoStreamSelectionStrategy? videoStreamSelectionStrategy = default, double? maxFrameRate = default)
    {
        bool doBuildRequest = false;

        bool isCameraListLoaded = _cameraEntity != null;
        if (videoStreamSelectionStrategy != null)
        {
            VideoStreamSelectionStrategy = videoStreamSelectionStrategy.Value;
            // Changes of strategy and frame rate are stored even before a camera is loaded. They
            // take effect at the next load.
            if(isCameraListLoaded)
                doBuildRequest = doBuildRequest || UpdateStreamToUse();
        }

        if (maxFrameRate != null)
        {
            if(isCameraListLoaded)
                doBuildRequest = doBuildRequest || 
                    (MaxFrameRate != maxFrameRate.Value && _currentStream is {VideoCompression: VideoCompression.H264});
            _playerId.FrameRate = maxFrameRate.Value;
        }

        if (doBuildRequest)
        {
            RequestVideoClientBuild();
        }
    }

    #endregion

    /// <summary>
    /// Get the settings to use for the next video client build.
    /// </summary>
    /// <returns>true if the information to use has changed</returns>
    private bool UpdateStreamToUse()
    {

        VideoQuality videoQuality = _connectivityService.IsWifi
            ? _supportedVideoStreamService.WifiHighestVideoQuality
            : _supportedVideoStreamService.CellularHighestVideoQuality;

        _playerId.Quality = videoQuality;

        //check what video stream the camera support to get
        VideoStreamUsage? chosenVideoStreamUsage = GetFirstAvailableStreamUsage();

        // Compare against the current stream usage and return true if they are different.
        bool hasChanged = false;
        if (chosenVideoStreamUsage.HasValue)
        {
            hasChanged = _playerId.StreamUsage != chosenVideoStreamUsage.Value.ToMediaStreamUsage();
            _playerId.StreamUsage = chosenVideoStreamUsage.Value.ToMediaStreamUsage();
        }
        return hasChanged;
    }

    /// <summary>
    /// Request the available streams from the SC.
    /// </summary>
    /// <param name="cameraEntity">The camera to get the stream from.</param>
    /// <param name="cancellationToken">The cancellation token </param>
    private async Task GetAvailableCameraStreamUsagesAsync(ICameraEntity cameraEntity, CancellationToken? cancellationToken = default)
    {
        // Federated cameras take their usage from FederationStreamUsage in
        // GetFirstAvailableStreamUsage. Their stream lists stay empty.
        if (cameraEntity.IsFederated)
        {
            return;
        }

        Func<bool> isTokenCancelled = () => cancellationToken is { IsCancellationRequested: true };

        var streams = await cameraEntity.GetStreamsAsync();
        var streamIds = streams.Select(item => item.Id);

        // The lists and the mapping are cleared before the cancellation check. A cancelled refresh
        // therefore leaves them empty. LoadVideoSourceAsync then refetches the next time both
        // lists are empty.
        _availableH264Streams.Clear();
        _availableMJPEGStreams.Clear();
        _videoMetadataToStreamUsageMapping.Clear();

        if (isTokenCancelled())
            return;
        
        var streamEntities = await _scClient.GetEntitiesAsync<IStreamEntity>(streamIds.ToList(), null, cancellationToken);

        if (isTokenCancelled()) return;

        foreach (IStreamEntity streamEntity in streamEntities)
        {
            try
            {
                var compressionConfigs = await streamEntity.GetCompressionsAsync();

                if (isTokenCancelled())
                    break;


                var streamUsageInfo = streams.FirstOrDefault(stream => stream.Id == streamEntity.Id);

                IList<VideoStreamUsage> videoStreamUsages = new List<VideoStreamUsage>();
                if (streamUsageInfo != null)
                {
                    // StreamUsage is a comma-separated list. For example, "Live,,Remote" yields
                    // two usages, because empty entries and duplicates are skipped.
                    string[] usages =
                        streamUsageInfo.StreamUsage.Split(',');

                    foreach (string usage in usages.Where(streamUsage => !string.IsNullOrEmpty(streamUsage)))
                    {
                        VideoStreamUsage usageToAdd = VideoStreamUsageConvert.From(usage);
                        if (!videoStreamUsages.Contains(usageToAdd))
                        {
                            videoStreamUsages.Add(usageToAdd);
                        }
                    }
                }

                // Streams with no usage are left out of both lists. Without a usage, a chosen
                // stream could not be turned into a StreamUsage for the player id.
                if (videoStreamUsages.Count == 0)
                {
                    continue;
                }

                var compressionsToAdd = compressionConfigs.Select(compression =>
                {
                    // If the device does not support H264, every compression is labelled MJPEG,
                    // whatever algorithm the camera reports.
                    VideoCompression videoCompression = VideoCompression.MJPEG;
                    if (_supportedVideoStreamService.IsFormatSupported(VideoCompression.H264))
                    {
                        videoCompression = compression.VideoCompressionAlgorithm == "H264"
                            ? VideoCompression.H264
                            : VideoCompression.MJPEG;
                    }

                    return new VideoMetadata
                    {
                        VideoCompression = videoCompression,
                        ResolutionHeight = compression.ResolutionY.HasValue ? compression.ResolutionY.Value : 1920,
                        ResolutionWidth = compression.ResolutionX.HasValue ? compression.ResolutionX.Value : 1080,
                        FrameRate = compression.FrameRate.HasValue ? (double)compression.FrameRate.Value : 30
                    };
                }).ToList();


                compressionsToAdd.ForEach(compression =>
                {
                    if (compression.VideoCompression == VideoCompression.H264 &&
                        _supportedVideoStreamService.IsFormatSupported(VideoCompression.H264))
                    {
                        _availableH264Streams.Add(compression);
                    }
                    else if (compression.VideoCompression == VideoCompression.MJPEG &&
                             _supportedVideoStreamService.IsFormatSupported(VideoCompression.MJPEG))
                    {
                        _availableMJPEGStreams.Add(compression);
                    }

                    // TryAdd fails when an equal VideoMetadata is already a key. Two streams that
                    // report the same compression, resolution and frame rate therefore keep the
                    // usages of the first stream seen.
                    if (!_videoMetadataToStreamUsageMapping.TryAdd(compression, videoStreamUsages))
                    {
                        Console.WriteLine($"Failed to map video stream usage");
                    }
                });
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }

    /// <summary>
    /// Get the stream usage to use, based on the current connectivity.
    /// Set the current metadata based on the chosen stream usage.
    /// </summary>
    /// <returns>
    /// The chosen stream usage to play.
    /// Return null if no streams are matching the connectivity.
    /// </returns>
    private VideoStreamUsage? GetFirstAvailableStreamUsage()
    {
        if (_cameraEntity.IsFederated)
        {
            return VideoStreamUsageConvert.From(_cameraEntity.FederationStreamUsage);
        }

        VideoStreamUsage chosenStreamUsage = _connectivityService.IsWifi
            ? _supportedVideoStreamService.DefaultWiFiVideoStreamUsage
            : _supportedVideoStreamService.DefaultCellularVideoStreamUsage;

        VideoMetadata? chosenVideoMetadata = null;
        Func<IList<VideoMetadata>, VideoMetadata, bool> filterFunc;

        // A specific usage such as Live or Remote is looked up directly in the mapping.
        // Performance and Quality are resolved by bit rate instead, and so is any usage when the
        // strategy is Lowest.
        bool shouldSearchMapping = chosenStreamUsage != VideoStreamUsage.Performance &&
                                   chosenStreamUsage != VideoStreamUsage.Quality &&
                                   VideoStreamSelectionStrategy != VideoStreamSelectionStrategy.Lowest;

        if (shouldSearchMapping)
        {
            bool isFound = false;
            foreach (KeyValuePair<VideoMetadata, IList<VideoStreamUsage>> pair in _videoMetadataToStreamUsageMapping)
            {
                if (pair.Value.Contains(chosenStreamUsage) &&
                    _supportedVideoStreamService.IsFormatSupported(pair.Key.VideoCompression))
                {
                    chosenVideoMetadata = pair.Key;
                    isFound = true;
                    break;
                }
            }

            // We should always find a video metadata entry.
            // Stream selection depends on cached values.
            // No need to throw an exception if there are no cached values.
            if (isFound)
            {
                CurrentStreamMetadata = chosenVideoMetadata;
                return chosenStreamUsage;
            }
        }

        // Performance, or the Lowest strategy, picks the minimum bit rate. Anything else picks the
        // maximum bit rate.
        if (chosenStreamUsage == VideoStreamUsage.Performance ||
            VideoStreamSelectionStrategy == VideoStreamSelectionStrategy.Lowest)
        {
            filterFunc = (metaDataList, metaData) =>
                metaData.BitRate == metaDataList.Min(stream => stream.BitRate);
        }
        else
        {
            filterFunc = (metaDataList, metaData) =>
                metaData.BitRate == metaDataList.Max(stream => stream.BitRate);
        }

        // H264 is preferred. MJPEG is used only when no H264 stream matched.
        if (_availableH264Streams.Count > 0)
        {
            chosenVideoMetadata = _availableH264Streams.FirstOrDefault(
                stream => filterFunc(_availableH264Streams, stream));
        }

        if (chosenVideoMetadata == null && _availableMJPEGStreams.Count > 0)
        {
            chosenVideoMetadata = _availableMJPEGStreams.DefaultIfEmpty(_availableMJPEGStreams.First())
                .FirstOrDefault(stream => filterFunc(_availableMJPEGStreams, stream));
        }

        CurrentStreamMetadata = chosenVideoMetadata;

        // This returns null when nothing was chosen or the chosen stream has no mapping. In that
        // case UpdateStreamToUse leaves _playerId.StreamUsage unchanged.
        return CurrentStreamMetadata != null && _videoMetadataToStreamUsageMapping.
            TryGetValue(CurrentStreamMetadata.Value, out var streamUsages)
            ? streamUsages.First()
            : null;
    }

    /// <summary>
    /// Find a new suitable stream to play from the camera, based on its total bit rate.
    /// 
    /// It will attemps to find a lower quality H264 version (lower bit rate).
    /// If there are none, it will then attemps to find a lower quality MJPEG version (lower bit rate)
    /// that has been retrieved in the GetStreamsAsync method in a previous request.
    /// 
    /// Will rebuild the video client if a new stream to use if found.
    /// </summary>
    private async Task GetLowerBitrateStream()
    {
        //we try to get lower bitrate stream that's why we call this method
        await GetAvailableCameraStreamUsagesAsync(_cameraEntity);

        var orderedH264 = _availableH264Streams.OrderByDescending(stream => stream.BitRate);
        var orderedMJPEG = _availableMJPEGStreams.OrderByDescending(stream => stream.BitRate);

        VideoMetadata? lowerBitRateStream = null;
        if (_currentStream is {VideoCompression: VideoCompression.H264})
        {
            // Try to find bit rate in h264
            VideoMetadata lowerH264Stream = orderedH264
                .FirstOrDefault(stream => stream.BitRate < _currentStream.Value.BitRate);
            // VideoMetadata is a value type, so FirstOrDefault returns a default instance when
            // nothing matches. A default instance is taken as "no match" only while its
            // VideoCompression is Unknown.
            if (lowerH264Stream.VideoCompression != VideoCompression.Unknown)
            {
                lowerBitRateStream = lowerH264Stream;
            }

            //if we can't find a stream we switch to MJPEG

            if (lowerBitRateStream == null && _currentStream != null && _availableMJPEGStreams.Count > 0 || 
                lowerBitRateStream != null && lowerBitRateStream.Value.BitRate >= _currentStream.Value.BitRate)
            {
                // The list is ordered by descending bit rate, so LastOrDefault picks the
                // lowest-bit-rate MJPEG stream.
                VideoMetadata mjpegStream = orderedMJPEG.LastOrDefault();
                if (mjpegStream.VideoCompression != VideoCompression.Unknown)
                {
                    lowerBitRateStream = mjpegStream;
                }
            }
        }

        if (lowerBitRateStream != null)
        {
            CurrentStreamMetadata = lowerBitRateStream;
            // _currentStream was just set to the lower stream, so this looks up the usages of the
            // new stream. If that stream has no mapping, no rebuild is requested even though the
            // metadata has changed.
            if (_videoMetadataToStreamUsageMapping.TryGetValue(_currentStream.Value, out IList<VideoStreamUsage> currentStreamUsages))
            {
                VideoStreamUsage streamUsage = currentStreamUsages.First();
                _playerId.StreamUsage = streamUsage.ToMediaStreamUsage();
                //rebuild a new video client
                RequestVideoClientBuild(false);
            }
        }
        else
        {
            if (_supportedVideoStreamService.IsFormatSupported(VideoCompression.MJPEG))
            {
                //no more h264 streams we request to force mjpeg stream
                RequestVideoClientBuild(true);
            }
            else
            {
                // Once this flag is set, RequestVideoClientBuild returns early on every later
                // call, so no further client is built for this instance.
                _isTimeDriftingAndCantFindLowerBitrateStream = true;
                AutomaticStreamSelectionUnavailable?.Invoke(this, null);
                EventAggregator.GetEvent<VideoClientKillRequestEvent>()
                    .Publish(new VideoClientKillRequestPayload
                    {
                        VideoClient = VideoClient,
                        KillImmediatly = true
                    });
            }
        }
    }

    /// <summary>
    /// Rebuild the video client using the current info. 
    /// </summary>
    /// <param name="forceMJPEG">
    /// Set it to true to remove the H264 stream format from the supported format list
    /// regardless of the device configuration.
    /// </param>
    private void RequestVideoClientBuild(bool forceMJPEG = false)
    {
        // forceMJPEG is ignored when the device cannot play MJPEG, and then no build request is
        // published.
        if (IsDisposed || _playerId.Camera == Guid.Empty || _isTimeDriftingAndCantFindLowerBitrateStream
            || forceMJPEG && !_supportedVideoStreamService.IsFormatSupported(VideoCompression.MJPEG))
        {
            return;
        }

        if (!HasValidStreamFormat)
        {
            Xamarin.Forms.Application.Current.Trace("No video compression is supported for the camera with the current Role Configuration", new Exception());
            return;
        }

        Console.WriteLine("------------------------------------------ VIDEO FEED UPDATING SOURCE --------------------------------------------");

        // Forcing MJPEG replaces the whole supported-format list with MJPEG alone.
        var supportedFormats = !forceMJPEG
            ? _supportedVideoStreamService.SupportedVideoFormats
            : new List<VideoCompression> {VideoCompression.MJPEG};

        EventAggregator
            .GetEvent<VideoClientBuildRequestEvent>()
            .Publish(new VideoClientBuildRequestPayload
            {
                ContextId = VideoFeedContextId,
                BuildParameters = _playerId,
                SupportedFormats = supportedFormats
            });
    }

    /// <inheritdoc />
    protected override void UnsubscribeFromVideoClient(IVideoClient videoClient)
    {
        base.UnsubscribeFromVideoClient(videoClient);

        videoClient.RawH264Received -= OnH264DataReceived;

        EventAggregator
            .GetEvent<VideoClientKillRequestEvent>()
            .Publish(new VideoClientKillRequestPayload
            {
                VideoClient = videoClient
            });
    }

    /// <inheritdoc/>
    protected override void OnVideoClientBuildError(Exception buildException)
    {
        base.OnVideoClientBuildError(buildException);

        //We assume that second argument will always give us the right amount of information we need
        //If the format given by the callback stream does not change at any point this is fine
        //Otherwise we might need to do more checks
        VideoFeedStartSourceError feedStartSourceError;
        try
        {
            // The third whitespace-separated word of the message is taken as the error code, with
            // a trailing comma removed. A message with fewer words throws, and that maps to
            // UNKNOWN. A null exception or message maps to NONE.
            string error = buildException?.Message?.Split()[2].ToUpper().TrimEnd(',') ?? "NONE";
            feedStartSourceError = error switch
            {
                "NONE" => VideoFeedStartSourceError.NONE,
                "FORBIDDEN" => VideoFeedStartSourceError.FORBIDDEN,
                "NOTFOUND" => VideoFeedStartSourceError.NOT_FOUND,
                "SERVERERROR" => VideoFeedStartSourceError.SERVER_ERROR,
                _ => VideoFeedStartSourceError.UNKNOWN
            };
        }
        catch
        {
            feedStartSourceError = VideoFeedStartSourceError.UNKNOWN;
        }

        StartSourceExceptionThrown?.Invoke(this, feedStartSourceError);
    }

    /// <inheritdoc />
    protected override void SubscribeToVideoClient(IVideoClient videoClient)
    {
        base.SubscribeToVideoClient(videoClient);

        videoClient.RawH264Received += OnH264DataReceived;

        if (_isRequestingForANewVideoSource)
        {
            _isRequestingForANewVideoSource = false;
            VideoSourceId = videoClient.CameraId;
            VideoSourceLoaded?.Invoke(this, videoClient.CameraId);
        }

        // A successful subscription re-arms the single rebuild allowed after a task exception.
        _videoClientBuildRequestedForTaskException = false;
    }

    /// <inheritdoc/>
    protected override void VideoClientTeardown(IVideoClient videoClient)
    {
        base.VideoClientTeardown(videoClient);
        // Every teardown requests a new build. The guards in RequestVideoClientBuild stop it after
        // dispose, before a camera is set, or once no lower stream was found.
        RequestVideoClientBuild();
    }

    /// <inheritdoc/>
    protected override void OnVideoClientTaskException(object sender, Exception taskException)
    {
        base.OnVideoClientTaskException(sender, taskException);

        // Cancellations are ignored. Other task exceptions request at most one rebuild until a new
        // client subscribes.
        if (taskException is not OperationCanceledException && !_videoClientBuildRequestedForTaskException)
        {
            _videoClientBuildRequestedForTaskException = true;
            RequestVideoClientBuild();
        }
    }

    private void OnConnectivityModified(object sender, ConnectivityModifiedEventArgs connectivityModifiedArgs)
    {
        //change the player id
        UpdateStreamToUse();
    }

    private async void OnH264DataReceived(object sender, ReceiveRawH264Args e) 
    {
        var mobileTransportClient = (VideoClient as VideoClient)?.TransportClient as MobileTransportClient;

        if (mobileTransportClient != null)
        {
            // ReceptionDelay is compared against 5000, which is the
            // H264ReceptionDelayThresholdInMS constant. Only clients whose transport is a
            // MobileTransportClient can trigger a downgrade.
            if (mobileTransportClient.ReceptionDelay > H264ReceptionDelayThresholdInMS)
            {
                // Unsubscribing before the await means a burst of late frames starts only one
                // downgrade. Every frame that arrives while the stream list is refetched would
                // otherwise start another one. The rebuilt client gets the handler again through
                // SubscribeToVideoClient. A failed refetch rebuilds nothing, so the handler goes
                // back on the client that is still playing.
                var videoClient = VideoClient;
                videoClient.RawH264Received -= OnH264DataReceived;
                try
                {
                    await GetLowerBitrateStream();
                }
                catch (Exception exc)
                {
                    Xamarin.Forms.Application.Current.Trace("Warning", "Exception while looking for a lower bit rate stream", exc);
                    if (ReferenceEquals(videoClient, VideoClient))
                    {
                        videoClient.RawH264Received += OnH264DataReceived;
                    }
                }
            }
        }
    }   
}
