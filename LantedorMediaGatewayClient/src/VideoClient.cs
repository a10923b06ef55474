/*
 * Drives one camera stream on a media gateway. Requests go out as REST calls through an
 * ITransportClient, and frames, player state and teardown notices come back as transport events.
 * SetupAsync must run first: it connects the transport, posts the stream with the transport's
 * connection id, and stores the stream URL that every later playback, PTZ and property call
 * targets. Shared state (Info, CurrentGeneration, the cumulative _lastProperties copy and the
 * reconnection fields) links commands to incoming frames. A generation number advances on each
 * live play or seek, and frame handlers drop frames tagged with an older generation. After a
 * teardown while playing, a debounced ReconnectVideo tears the stream down, sets it up again and
 * restores live or archive playback and the timeline range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Media.Gateway.Client.Common.SignalREvent;
using Lantedor.Media.Gateway.Client.Helpers;
using Lantedor.Media.Gateway.Client.Interfaces;
using Lantedor.Media.Gateway.Client.Transport;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Lantedor.Media.Gateway.Client
{
    using Stream = Common.Stream;

    /// <summary>
    /// Implements both the client-facing control interface and the frame-source interface over a
    /// single transport, which it owns and disposes.
    /// </summary>
    public class VideoClient: IVideoClient, IVideoSource, IDisposable
    {
        
        #region Attributes
        /// <summary>
        /// Raised by each frame handler after it updates LastFrameTime, and by the one-shot
        /// current-time timer when no frame has arrived yet.
        /// </summary>
        public event EventHandler CurrentTimeChanged;
        /// <summary>
        /// Raised by the IsLive setter only when the value flips, and when reconnection starts or
        /// completes.
        /// </summary>
        public event EventHandler ModeChanged;
        /// <summary>
        /// Raised on every player-state message and when a teardown turns into a reconnection.
        /// </summary>
        public event EventHandler StateChanged;
        public event EventHandler SpeedChanged;
        public event EventHandler StreamingStatusChanged;
        /// <summary>
        /// Carries the range and events returned by EventCache.Add, so subscribers see the merged
        /// cache content rather than only the raw message.
        /// </summary>
        public event EventHandler<Common.TimelineUpdateEventArgs> TimelineDataChanged;
        public event EventHandler ErrorReceived;
        public event EventHandler TeardownReceived;
        public event EventHandler<Common.ExportProgressArgs> ExportProgress;
        public event EventHandler<Args.ReceiveSegmentH264Args> H264SegmentReceived;
        public event EventHandler<Common.FrameEventArgs> FrameReceived;
        public event EventHandler<Args.ReceiveRawH264Args> RawH264Received;

        /// <summary>
        /// Overwritten in the constructor; GetSupportedVideoFormats hands out copies, so callers
        /// cannot change this list.
        /// </summary>
        protected List<Common.SupportedVideoFormat> _supportedVideoFormats = new List<Common.SupportedVideoFormat>();

        /// <summary>
        /// True from each play or seek request until the first accepted frame arrives; while true,
        /// the current-time timer reports RequestedTime as the current time.
        /// </summary>
        protected bool _firstFrame;
        /// <summary>
        /// Local-clock time of the last play or seek request; FirstFrameTime is computed as
        /// DateTime.Now minus this value.
        /// </summary>
        protected DateTime _startTime;

        /// <summary>
        /// Fed by every accepted frame through AddFrame and AddBytesAsync, and read by
        /// ComputeRateAsync to fill Info.FrameRate and Info.BitRate.
        /// </summary>
        protected readonly Common.FrameRateComputation _frameRateComputation;
		protected readonly Common.BitRateComputation _bitrateComputation;

        /// <summary>
        /// One-shot timer, re-armed for one second on each play or seek request; it fires
        /// OnCurrentTimeTimerCallback.
        /// </summary>
        private Timer _currentTimeTimer;
        /// <summary>
        /// Created disabled; SetupAsync starts it with a one-second period to run OnComputeRate.
        /// </summary>
        private Timer _rateTimer;

        /// <summary>
        /// Gates ExecuteRequestAsync unless bypassStarted is passed, and makes a second SetupAsync
        /// throw.
        /// </summary>
        protected bool _started = false;
        /// <summary>
        /// Set by StopAsync and cleared by SetupAsync or SetupExportAsync; ReconnectVideo gives up
        /// when it is true.
        /// </summary>
        private bool _stopped = true;

		/// <summary>
		/// Built with a one-second span; ComputeRateAsync only recomputes rates when IsAllowed
		/// returns true.
		/// </summary>
		private readonly Common.Throttler _throttler;

        /// <summary>
        /// Accumulates timeline content from the transport; GetTimelineEventsFromCache reads its
        /// Events list.
        /// </summary>
        protected Common.EventFest EventCache { get; private set; } = new Common.EventFest();

        /// <summary>
        /// Cumulative working copy of the stream properties. It is cloned from StreamInstance on
        /// the first property change and reset to null on each setup, so every PUT sends all
        /// changes made since setup.
        /// </summary>
        private Common.Stream _lastProperties;

        private string _error;
        private bool _isLive;
        private bool _disposed = false;

        /// <summary>
        /// Runs ReconnectVideo; it is triggered by OnStreamTeardown and again by ReconnectVideo
        /// after a failed attempt.
        /// </summary>
        private Helpers.Debouncer _debouncerReconnect;
        /// <summary>
        /// Snapshot taken at teardown: whether the stream was live, which properties to set up
        /// again, and the last frame time to seek back to.
        /// </summary>
        private bool _reconnectLiveState = false;
        private Common.Stream _reconnectProperties = null;
        /// <summary>
        /// Lets only one ReconnectVideo run past the setup and stop steps at a time.
        /// </summary>
        private SemaphoreSlim _reconnectSemaphore = new SemaphoreSlim(1);
        private DateTime _currentTimeOnReconnect;

        /// <summary>
        /// None means normal operation. Requested means a teardown has scheduled a reconnection.
        /// SetupDone means the new stream exists and playback is being restored. Every public
        /// playback or property command throws unless the state is None.
        /// </summary>
        private enum ReconnectingState
        {
            None,
            Requested,
            SetupDone
        }

        private ReconnectingState _reconnectionState = ReconnectingState.None;

        #endregion

        #region  Ctors...
        /// <summary>
        /// With a null format list the client requests MJpeg only. Otherwise the list is copied, so
        /// later changes to the caller's list do not apply.
        /// </summary>
        public VideoClient(ITransportClient client, List<Common.SupportedVideoFormat> supportedVideoFormat = null)
        {
            TransportClient = client;

            if (supportedVideoFormat == null)
            {
                _supportedVideoFormats = new List<Common.SupportedVideoFormat>() { Common.SupportedVideoFormat.MJpeg };
            }
            else
            {
                _supportedVideoFormats = new List<Common.SupportedVideoFormat>(supportedVideoFormat);
            }

            // Subscription happens before the remaining fields are built, so a transport event
            // arriving this early would find the rate helpers and timers unset.
            SubscribeTransportClient();

            // _isLive already starts false, so this assignment raises no ModeChanged.
            IsLive = false;

            _frameRateComputation = new Common.FrameRateComputation(30);
            _bitrateComputation = new Common.BitRateComputation();

            _throttler = new Common.Throttler(TimeSpan.FromSeconds(1), false);

            // Both timers start disabled (Timeout.Infinite) and are armed by SetupAsync and
            // StartComputeFirstFrameTime.
            _rateTimer = new Timer(OnComputeRate, null, Timeout.Infinite, Timeout.Infinite);

            _currentTimeTimer = new Timer(OnCurrentTimeTimerCallback, null, Timeout.Infinite, Timeout.Infinite);

            _debouncerReconnect = new Debouncer(false, async () => {await ReconnectVideo().ConfigureAwait(false); }, 1000, 5000);
        }

        /// <summary>
        /// _disposed is set first so that a reconnection already queued on the debouncer exits
        /// early. Handlers are detached before the transport is disposed and cleared.
        /// </summary>
        public virtual void Dispose()
        {
            _disposed = true;
            UnsubscribeTransportClient();

            TransportClient?.Dispose();
            TransportClient = null;
        }
        #endregion

        #region IVideoClient members
        public ITransportClient TransportClient { get; private set; }

        /// <summary>
        /// Applied as the last step of BuildStreamRequest; if it returns null, the unmodified
        /// stream is used.
        /// </summary>
        public Func<Stream, Stream> StreamRequestModifier { get; set; }

        protected string StreamUrl { get; private set; }

        public Stream StreamInstance { get; private set; }
        public IVideoInfo Info { get; private set; }
        public Guid CameraId { get; private set; }
        /// <summary>
        /// In milliseconds. A seek to a time closer to now than this becomes a live play; -1 turns
        /// the check off.
        /// </summary>
        public double LiveTolerance { get; set; } = 5000;
        /// <summary>
        /// Advanced by NextGeneration on each live play, and on each seek made without an explicit
        /// generation.
        /// </summary>
        public IGeneration CurrentGeneration { get; private set; } = Common.Generation.First;
        public bool EnableAutomaticReconnection { get; set; } = true;
        /// <summary>
        /// The value is mirrored onto the transport, and ModeChanged fires only on an actual
        /// change.
        /// </summary>
        public bool IsLive
        {
            get => _isLive;
            private set
            {
                if (_isLive != value)
                {
                    _isLive = value;

                    if (TransportClient != null)
                    {
                        TransportClient.IsLive = value;
                    }

                    ModeChanged?.Invoke(this, null);
                }
            }
        }
        /// <summary>
        /// Set true by play, seek and reconnection requests; OnReceivePlayerState clears it once
        /// the state leaves the loading states.
        /// </summary>
        public bool IsLoading { get; private set; }
        public bool IsPlaying => (State == Common.PlayerState.Playing ||
                                  State == Common.PlayerState.Paused   ||
                                  State == Common.PlayerState.Rewinding);

        /// <summary>
        /// These read Info, which stays null until SetupAsync or StopAsync assigns it, so reading
        /// them earlier throws.
        /// </summary>
        public Common.PlayerState State => Info.State;
        public Common.StreamUsage Usage => Info.Usage;
        public DateTime CurrentTime => Info.LastFrameTime;
        public DateTime RequestedTime { get; private set; }
        public bool IsReconnecting { get; private set; } = false;
        /// <summary>
        /// Assembles the POST body for a new stream. For example, requestedFps 15 gives Fps 15 with
        /// FpsSource UseSpecific. With requestedFps null and fpsSource UseSpecific, there is no
        /// value to use, so the source falls back to UseServerDefault. Resolution follows the same
        /// pattern through UpdateStreamSize.
        /// </summary>
        public virtual Stream BuildStreamRequest(
            Guid cameraGuid, 
            Common.StreamUsage usage = Common.StreamUsage.Live, 
            DateTime? startSeekTime = null, 
            TimeSpan? duration = null, 
            int? width = null,
            int? height = null,
            Common.ConfigurationSource resolutionSource = Common.ConfigurationSource.UseServerDefault,
            double? requestedFps = null,
            Common.ConfigurationSource fpsSource = Common.ConfigurationSource.UseServerDefault)
        {
            var stream = new Stream
            {
                Camera = cameraGuid,
                LiveStreamUsage = usage,
                SupportedVideoFormats = GetSupportedVideoFormats(),
                Fps = null,
                FpsSource = fpsSource,
                SelectedCommunication = TransportClient.SupportedCommunicationFormat
            };

            // A null requestedFps makes the lifted comparison false, so null, zero and negative
            // values all take the else branch.
            if (requestedFps?.CompareTo(0.0) > 0)
            {
                stream.Fps = requestedFps;
                stream.FpsSource = Common.ConfigurationSource.UseSpecific;
            }
            else
            {
                // Without an explicit rate, only UseServerDefault and UseInputStream are kept; any
                // other source is replaced by UseServerDefault.
                if (fpsSource != Common.ConfigurationSource.UseServerDefault && fpsSource != Common.ConfigurationSource.UseInputStream)
                {
                    fpsSource = Common.ConfigurationSource.UseServerDefault;
                }

                stream.FpsSource = fpsSource;
            }

            UpdateStreamSize(stream, width, height, resolutionSource);

            return StreamRequestModifier?.Invoke(stream) ?? stream;
        }

        public virtual Task SetupAsync(
            Guid cameraGuid, 
            Common.StreamUsage usage = Common.StreamUsage.Live, 
            DateTime? startSeekTime = null,
            TimeSpan? duration = null,
            int? width = null,
            int? height = null,
            Common.ConfigurationSource resolutionSource = Common.ConfigurationSource.UseServerDefault,
            double? requestedFps = null, 
            Common.ConfigurationSource fpsSource = Common.ConfigurationSource.UseServerDefault)
        {
            // Builds the request with the same arguments and delegates to the Stream overload.
            var requestedStream = BuildStreamRequest(cameraGuid, usage, startSeekTime, duration, width, height, resolutionSource, requestedFps, fpsSource);
            
            return SetupAsync(requestedStream);
        }

        /// <summary>
        /// Order matters. The transport is connected first to obtain ConnectionId, and the stream
        /// is then posted carrying that id, so the server sends this stream's events to this
        /// connection. The stream URL is stored last for all later commands. If the connection
        /// fails, the method throws with _started still false, but _stopped is already cleared and
        /// the rate timer is already running.
        /// </summary>
        public virtual async Task SetupAsync(Stream requestedStream)
        {
            if (_started)
            {
                throw new InvalidOperationException("already setuped");
            }

            _stopped = false;
            _rateTimer.Change(1000, 1000);

            CameraId = requestedStream.Camera;
            Info = new Common.VideoInfo();
            // Requires LiveStreamUsage to be set; BuildStreamRequest always fills it.
            Info.Usage = requestedStream.LiveStreamUsage.Value;

            TransportClientResponse response = await TransportClient.SetupConnectionAsync();
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                throw new Exception($"Failed to start with {response.StatusCode}");
            }

            requestedStream.SignalRConnectionId = TransportClient.ConnectionId;
            requestedStream.SelectedCommunication = TransportClient.SupportedCommunicationFormat;

            // bypassStarted is needed because _started only becomes true at the end of this
            // method.
            var httpResponse = await ExecuteRequestAsync("api/v1/streams", "POST", JsonConvert.SerializeObject(requestedStream), null, true);
            StreamInstance = JsonConvert.DeserializeObject<Stream>(httpResponse.Body);
            // Clearing the working copy makes the next property update clone the new
            // StreamInstance instead of reusing the previous stream's values.
            _lastProperties = null;
            StreamUrl = $"api/v1/streams/{StreamInstance.StreamId}";
            TransportClient.StreamId = StreamInstance.StreamId;

            _started = true;
        }

        /// <summary>
        /// State is cleared before the server calls. Info is replaced with an empty VideoInfo
        /// rather than null, so handlers and properties that read Info keep working.
        /// </summary>
        public virtual async Task StopAsync()
        {
            _stopped = true;
            Info = new Common.VideoInfo();
            _started = false;
            StreamInstance = null;

            try
            {
                // _started is already false, so the DELETE bypasses the guard; any failure is
                // swallowed so the transport stop below still runs.
                await ExecuteRequestAsync(StreamUrl, "DELETE", null, null, true).ConfigureAwait(false);
            }
            catch (Exception)
            {
            }

            StreamUrl = null;

            await TransportClient.StopAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Applies the change to the cumulative copy and PUTs the whole copy. For example,
        /// SetSpeedAsync followed by SetSizeAsync sends a second body that carries both the speed
        /// and the size. A Generation of 0 is replaced with the current generation number before
        /// sending.
        /// </summary>
        public Task UpdateStreamPropertyAsync(Action<Stream> modifier)
        {
            if (StreamInstance == null)
            {
                throw new Exception("Setup not called");
            }

            if (_lastProperties == null)
            {
                _lastProperties = StreamInstance.Clone();
            }

            // The modifier changes _lastProperties before the PUT, so the change stays in the copy
            // even if the request fails.
            modifier(_lastProperties);

            if (_lastProperties.Generation == 0)
            {
                _lastProperties.Generation = CurrentGeneration.Number;
            }

            return ConfigureStreamPropertiesAsync(_lastProperties);
        }

        /// <summary>
        /// Only one filter is sent, and streamUsage takes precedence over seekTime. With both null,
        /// the query string is empty and the URI ends in "?". A body of "null" yields false, and an
        /// empty list also yields false.
        /// </summary>
        public async Task<bool> IsVideoFormatSupportedAsync(Guid cameraGuid, Common.SupportedVideoFormat format,
                                                            Common.StreamUsage? requestedStreamUsage, DateTime? startSeekTime)
        {
            string uri;
            Dictionary<string, string> nvCollection = new Dictionary<string, string>();
        
            if (requestedStreamUsage != null)
            {
                nvCollection["streamUsage"] = requestedStreamUsage.ToString();
            }
            else if (startSeekTime != null)
            {
                // Note: "O" as defined on DateTime.ToString(); yyyy'-'MM'-'dd'T'HH':'mm':'ss.fffffffzzz
                nvCollection["seekTime"]  = Uri.EscapeDataString(startSeekTime.Value.ToString("O"));
            }

            var content = nvCollection.Select(kvp => $"{kvp.Key}={kvp.Value}");
            var queryString = string.Join("&", content);
            uri = $"api/v1/cameras/{cameraGuid}/supportedVideoFormats?{queryString}";

            var response = await ExecuteRequestAsync(uri, "GET", null, null, true);
            var supportedVideoFormats = JsonConvert.DeserializeObject<List<Common.SupportedVideoFormat>>(response.Body);

            if (supportedVideoFormats == null)
            {
                return false;
            }

            return supportedVideoFormats.Any(x => x == format);
        }

        /// <summary>
        /// The PTZ calls go without bypassStarted, so each one throws "Setup not called" before
        /// setup. Each call posts to a path under the current stream URL.
        /// </summary>
        public virtual Task ControlPtzPanTiltAsync(IPanTiltPtzCommand panTilt)
        {
            return ExecuteRequestAsync($"{StreamUrl}/ptz/pantilt", "POST", JsonConvert.SerializeObject(panTilt));
        }

        public virtual Task ControlPtzZoomAsync(IZoomPtzCommand zoom)
        {
            return ExecuteRequestAsync($"{StreamUrl}/ptz/zoom", "POST", JsonConvert.SerializeObject(zoom));
        }

        public virtual Task ControlPtzGoToPositionAsync(IGoToPositionPtzCommand gotoPosition)
        {
            return ExecuteRequestAsync($"{StreamUrl}/ptz/goto", "POST", JsonConvert.SerializeObject(gotoPosition));
        }

        public virtual Task ControlPtzGoToPresetAsync(int number)
        {
            // The number is sent as a JSON string, for example {"Preset":"3"} for preset 3.
            var jsonCmd = new JObject();
            jsonCmd.Add("Preset", number.ToString());

            return ExecuteRequestAsync($"{StreamUrl}/ptz/gotopreset", "POST", jsonCmd.ToString());
        }

        public virtual Task ControlPtzRunPatternAsync(int number)
        {
            var jsonCmd = new JObject();
            jsonCmd.Add("Pattern", number.ToString());

            return ExecuteRequestAsync($"{StreamUrl}/ptz/runPattern/", "POST", jsonCmd.ToString());
        }

        public virtual Task ControlPtzGoHomeAsync()
        {
            return ExecuteRequestAsync($"{StreamUrl}/ptz/gohome", "POST", null);
        }
        
        public virtual Task ControlPtzIrisAsync(IIrisPtzCommand cmd)
        {
            return ExecuteRequestAsync($"{StreamUrl}/ptz/iris", "POST", JsonConvert.SerializeObject(cmd));
        }

        public virtual Task ControlPtzFocusAsync(IFocusPtzCommand cmd)
        {
            return ExecuteRequestAsync($"{StreamUrl}/ptz/focus", "POST", JsonConvert.SerializeObject(cmd));
        }

        /// <summary>
        /// The public commands check the reconnection state; ReconnectVideo calls the Internal
        /// versions directly because it runs while the state is SetupDone.
        /// </summary>
        public Task PlayLiveAsync()
        {
            if (_reconnectionState != ReconnectingState.None)
            {
                throw new Exception("Reconnecting");
            }

            return InternalPlayLiveAsync();
        }

        public Task PauseAsync()
        {
            if (_reconnectionState != ReconnectingState.None)
            {
                throw new Exception("Reconnecting");
            }

            return SendPlaybackCommandAsync(new Common.PlaybackCommand() { CommandType = Common.PlaybackCommandType.Pause });
        }

        public Task ResumeAsync()
        {
            if (_reconnectionState != ReconnectingState.None)
            {
                throw new Exception("Reconnecting");
            }

            return SendPlaybackCommandAsync(new Common.PlaybackCommand() { CommandType = Common.PlaybackCommandType.Resume });
        }

        public async Task SetSizeAsync(int width, int height)
        {
            if (_reconnectionState != ReconnectingState.None)
            {
                throw new Exception("Reconnecting");
            }

            // A non-positive width or height is ignored without sending anything.
            if (width > 0 && height > 0)
            {
                await UpdateStreamPropertyAsync(stream =>
                                                {
                                                    UpdateStreamSize(stream, width, height, Common.ConfigurationSource.UseSpecific);
                                                });
            }
        }

        public Task SetSpeedAsync(IPlaySpeed playSpeed)
        {
            if (_reconnectionState != ReconnectingState.None)
            {
                throw new Exception("Reconnecting");
            }

            // Changes the speed through a property PUT rather than a playback command.
            return UpdateStreamPropertyAsync(stream => stream.Speed = playSpeed.NominalSpeedValue);
        }

        public Task SeekAsync(DateTime dateTime, IGeneration generation = null, IPlaySpeed playSpeedChange = null)
        {
            if (_reconnectionState != ReconnectingState.None)
            {
                throw new Exception("Reconnecting");
            }

            return InternalSeekAsync(dateTime, generation, playSpeedChange);
        }

        /// <summary>
        /// Seeks relative to the current frame time, or to UTC now when live or when no frame has
        /// been seen yet. For example, when live, delta -30 targets now-30s, which is beyond the
        /// default 5000 ms tolerance and plays the archive. Delta -3 falls inside the tolerance and
        /// switches back to live. The reconnection guard applies through the DateTime overload.
        /// </summary>
        public Task SeekAsync(int delta)
        {
            var now = CurrentTime;

            if (IsLive || now.Equals(DateTime.MinValue))
            {
                now = DateTime.UtcNow;
            }

            now = now.AddSeconds(delta);

            return SeekAsync(now);
        }

        public Task PlayPreviousFrameAsync()
        {
            if (_reconnectionState != ReconnectingState.None)
            {
                throw new Exception("Reconnecting");
            }

            return SendPlaybackCommandAsync(new Common.PlaybackCommand() { CommandType = Common.PlaybackCommandType.PlayPreviousFrame });
        }

        public Task PlayNextFrameAsync()
        {
            if (_reconnectionState != ReconnectingState.None)
            {
                throw new Exception("Reconnecting");
            }

            return SendPlaybackCommandAsync(new Common.PlaybackCommand() { CommandType = Common.PlaybackCommandType.PlayNextFrame });
        }

        public void SetRenderedSize(string size)
        {
            // Info must already exist, so this throws before SetupAsync or StopAsync.
            Info.RenderedSize = size;
        }

        /// <summary>
        /// The overlap test is inclusive at both ends. For a range 10:00 to 10:05, an event from
        /// 09:58 to 10:00 is kept, and one from 10:05:01 on is dropped. Without a range, the
        /// cache's list is returned as is.
        /// </summary>
        public List<ITimelineEvent> GetTimelineEventsFromCache(IDateTimeRange range = null)
        {
            return range != null
                ? EventCache?.Events?.Where(e => range.StartTime <= e.Range.EndTime && e.Range.StartTime <= range.EndTime).ToList()
                : EventCache?.Events;
        }
        #endregion

        #region  IVideoSource members
        public Task SetTimelineRangeAsync(IDateTimeRange range)
        {
            if (_reconnectionState != ReconnectingState.None)
            {
                throw new Exception("Reconnecting");
            }

            return InternalSetTimelineRangeAsync(range);
        }

        #region Export
        /// <summary>
        /// Connects the transport only when no stream setup has done so, marking the client
        /// started. The server must answer 201 Created. ExecuteRequestAsync already rejects codes
        /// other than 200 and 201, so this check additionally turns away 200. The body is a
        /// JSON-quoted GUID; the quotes are trimmed before parsing.
        /// </summary>
        public virtual async Task<Guid> SetupExportAsync(string format, Common.ExportModel exportModel)
        {
            if (!_started)
            {
                TransportClientResponse response = await TransportClient.SetupConnectionAsync();
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    throw new Exception($"Failed to start with {response.StatusCode}");
                }

                _started = true;
                _stopped = false;
            }

            JObject json = JObject.FromObject(exportModel);
            json.Add("SignalRConnectionId", TransportClient.ConnectionId);

            var httpResponse = await ExecuteRequestAsync("api/v1/exports/" + format, "POST", json.ToString());

            if (httpResponse.StatusCode != System.Net.HttpStatusCode.Created)
            {
                throw new Exception(JsonConvert.SerializeObject(httpResponse));
            }

            var body = httpResponse.Body.Trim(new char[] { '"' });
            
            Guid id = Guid.Parse(body);
            return id;
        }

        public virtual async Task StartExportAsync(Guid exportId)
        {
            // Calls the transport directly, so there is no _started check and only 200 counts as
            // success.
            var response = await TransportClient.ExecuteRequestAsync($"api/v1/exports/{exportId}/start", "POST", "{}");

            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                throw new Exception(JsonConvert.SerializeObject(response));
            }
        }

        /// <summary>
        /// The token is passed only to the request. The whole body is copied synchronously into
        /// output, and the response is disposed afterwards.
        /// </summary>
        public virtual async Task GetExportAsync(Guid exportId, System.IO.Stream output, System.Threading.CancellationToken cancelToken)
        {
            var response = await TransportClient.ExecuteRawRequestAsync($"api/v1/exports/{exportId}/data", "GET", "{}", cancelToken);

            response.GetResponseStream().CopyTo(output);
            response.Dispose();
        }
        #endregion

        #endregion
        #region Protected members
        #region Read threads

        /// <summary>
        /// A Play command restarts first-frame timing with the current UTC time. Whatever
        /// Generation the caller set, it is overwritten here with CurrentGeneration.Number.
        /// </summary>
        protected virtual Task SendPlaybackCommandAsync(Common.PlaybackCommand playbackCommand)
        {
            if (playbackCommand.CommandType == Common.PlaybackCommandType.Play)
            {
                StartComputeFirstFrameTime(DateTime.UtcNow);
            }

            playbackCommand.Generation = CurrentGeneration.Number;

            return ExecuteRequestAsync($"{StreamUrl}/commands", "POST", JsonConvert.SerializeObject(playbackCommand));
        }

        /// <summary>
        /// Sends the full stream object as a PUT to the stream URL.
        /// </summary>
        protected virtual Task ConfigureStreamPropertiesAsync(Stream stream)
        {
            return ExecuteRequestAsync($"{StreamUrl}", "PUT", JsonConvert.SerializeObject(stream));
        }

        protected virtual List<Common.SupportedVideoFormat> GetSupportedVideoFormats()
        {
            return new List<Common.SupportedVideoFormat>(_supportedVideoFormats);
        }

        /// <summary>
        /// Both dimensions must be positive; lifted comparisons make null count as not positive.
        /// For example, 640 by 0 clears both dimensions and keeps the source only if it is
        /// UseServerDefault or UseInputStream.
        /// </summary>
        protected void UpdateStreamSize(Stream stream, int? width, int? height, Common.ConfigurationSource resolutionSource)
        {
            if (width > 0 && height > 0)
            {
                stream.TranscodingWidth = width;
                stream.TranscodingHeight = height;
                stream.ResolutionSource = Common.ConfigurationSource.UseSpecific;
            }
            else
            {
                stream.TranscodingWidth = null;
                stream.TranscodingHeight = null;
                if (resolutionSource != Common.ConfigurationSource.UseServerDefault && resolutionSource != Common.ConfigurationSource.UseInputStream)
                {
                    resolutionSource = Common.ConfigurationSource.UseServerDefault;
                }
                stream.ResolutionSource = resolutionSource;
            }
        }

        /// <summary>
        /// Runs from the rate timer and after every accepted frame; the throttler limits how often
        /// the rates are recomputed. Rates are rounded to one decimal place.
        /// </summary>
        protected async Task ComputeRateAsync()
        {
            if(Info == null)
            {
                return;
            }

            if (_throttler.IsAllowed())
            {
                // Both helpers are assigned in the constructor; the null checks only matter if a
                // derived class reaches this earlier.
                if (_frameRateComputation != null)
                {
                    _frameRateComputation.Compute();
                    Info.FrameRate = Math.Round(_frameRateComputation.FrameRate, 1);
                }

                if (_bitrateComputation != null)
                {
                    await _bitrateComputation.ComputeAsync().ConfigureAwait(false);
                    Info.BitRate = Math.Round((double)_bitrateComputation.BitRate.BitsPerSecond, 1);
                }
            }
        }
        #endregion

        #region Write commands
        /// <summary>
        /// The generation is advanced before the command is sent, so the Play command carries the
        /// new number. Frames still arriving from the earlier generation are then dropped by the
        /// frame handlers.
        /// </summary>
        private Task InternalPlayLiveAsync()
        {
            IsLoading = true;
            StartComputeFirstFrameTime(DateTime.UtcNow);
            // The next generation is stored through NextGeneration; the command gets
            // CurrentGeneration.Number in SendPlaybackCommandAsync.
            NextGeneration();
            IsLive = true;
            return SendPlaybackCommandAsync(new Common.PlaybackCommand()
                                            {
                                                CommandType = Common.PlaybackCommandType.Play,
                                                Speed = Common.PlaySpeed.Live.NominalSpeedValue
                                            });
        }

        /// <summary>
        /// With the default 5000 ms tolerance, a target 2 s before now gives 2000 &lt; 5000 and
        /// becomes a live play. A target in the future gives a negative difference, which also
        /// becomes live. A target 60 s back plays the archive from that time.
        /// </summary>
        private async Task InternalSeekAsync(
            DateTime dateTime,
            IGeneration generation = null,
            IPlaySpeed playSpeedChange = null)
        {
            if (LiveTolerance != -1 &&
                (DateTime.UtcNow - dateTime).TotalMilliseconds < LiveTolerance)
            {
                await InternalPlayLiveAsync();
            }
            else
            {
                StartComputeFirstFrameTime(dateTime);

                IsLoading = true;
                IsLive = false;

                await SendPlaybackCommandAsync(new Common.PlaybackCommand()
                {
                    CommandType = Common.PlaybackCommandType.Play,
                    SeekTime = dateTime,
                    Speed = playSpeedChange?.RealSpeedValue,
                    Generation = generation?.Serialize() ?? NextGeneration().Serialize()
                });
            }
        }

        /// <summary>
        /// A null range sends an empty timeline span and leaves HasTimeline as it was in the
        /// working copy.
        /// </summary>
        private Task InternalSetTimelineRangeAsync(IDateTimeRange range)
        {
            return UpdateStreamPropertyAsync(stream =>
            {
                stream.Timeline = new Common.SerializableDateTimeSpan();
                if (range != null)
                {
                    stream.Timeline.Start = range.StartTime;
                    stream.Timeline.End = range.EndTime;
                    stream.HasTimeline = true;
                }
            });
        }

        /// <summary>
        /// Restores the stream after a teardown. It stops the old stream if still started, sets up
        /// again with the snapshot properties, then resumes live play or seeks back to the last
        /// frame time, and finally resends the timeline range. On failure it logs, waits 5 s and
        /// triggers the debouncer again. The state is left at Requested or SetupDone, so public
        /// commands keep throwing until a later attempt succeeds.
        /// </summary>
        private async Task ReconnectVideo()
        {
            // After dispose or an explicit stop, the pending reconnection is dropped and commands
            // are allowed again.
            if (_disposed || _stopped || _reconnectProperties == null)
            {
                _reconnectionState = ReconnectingState.None;
                return;
            }

            try
            {
                await _reconnectSemaphore.WaitAsync().ConfigureAwait(false);

                // Checked again inside the semaphore because a previous run may have finished the
                // reconnection while this one waited.
                if (_reconnectionState == ReconnectingState.None)
                {
                    return;
                }

                if (_started)
                {
                    try
                    {
                        await StopAsync().ConfigureAwait(false);
                    }
                    catch (Exception)
                    {
                    }
                }

                await SetupAsync(_reconnectProperties).ConfigureAwait(false);

                // Set before playback is restored so the internal play and seek calls run while
                // the public entry points still reject commands.
                _reconnectionState = ReconnectingState.SetupDone;

                if (_reconnectLiveState)
                {
                    await InternalPlayLiveAsync().ConfigureAwait(false);
                }
                else
                {
                    // If the saved frame time is within LiveTolerance of now, InternalSeekAsync
                    // turns this into a live play.
                    await InternalSeekAsync(_currentTimeOnReconnect).ConfigureAwait(false);
                }

                // Read into a local once, so the timeline check and the reads below all use the
                // same snapshot.
                Common.Stream reconnectPropertiesActual = _reconnectProperties;
                if (reconnectPropertiesActual?.HasTimeline == true)
                {
                    // Re-add the send timeline range
                    var start = reconnectPropertiesActual.Timeline.Start;
                    var end = reconnectPropertiesActual.Timeline.End;

                    // While live, the end of the range is pushed 60 s later than its saved value.
                    if(_reconnectLiveState)
                    {
                        // Note: Almost certainly not accurate, assume refresh delay of camera extorder 
                        end += TimeSpan.FromSeconds(60);
                    }

                    await InternalSetTimelineRangeAsync(
                        new Common.DateTimeRange(start, end));
                }
                // Clearing the state re-enables the public commands.
                _reconnectionState = ReconnectingState.None;
                IsReconnecting = false;
                ModeChanged?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                await Task.Delay(5000).ConfigureAwait(false);

                _debouncerReconnect?.Trigger();
            }
            finally
            {
                // The semaphore is released in finally so a failed attempt does not block the next
                // one.
                _reconnectSemaphore?.Release();
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// The timer callback starts ComputeRateAsync without waiting for it to finish.
        /// </summary>
        private void OnComputeRate(object state)
        {
            ComputeRateAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Info must be non-null here. The current-time timer is armed to fire once, one second
        /// later.
        /// </summary>
        private void StartComputeFirstFrameTime(DateTime requestedTime)
        {
            _firstFrame = true;
            _startTime = DateTime.Now;
            Info.FirstFrameTime = new TimeSpan(0);
            RequestedTime = requestedTime;
            _currentTimeTimer.Change(1000, Timeout.Infinite);
        }

        /// <summary>
        /// If no frame has arrived within a second of a request, the requested time is reported as
        /// the current time so listeners see the target position.
        /// </summary>
        private void OnCurrentTimeTimerCallback(object state)
        {
            if (_firstFrame)
            {
                Info.LastFrameTime = RequestedTime;
                CurrentTimeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Stores the next generation as current and returns it.
        /// </summary>
        private IGeneration NextGeneration()
        {
            return CurrentGeneration = CurrentGeneration.Next();
        }

        /// <summary>
        /// Only 200 and 201 count as success; any other code throws with the status and body.
        /// </summary>
        private async Task<TransportClientResponse> ExecuteRequestAsync(string uri,
                                                                        string verb,
                                                                        string body,
                                                                        CancellationToken? cancelToken = null,
                                                                        bool bypassStarted = false)
        {
            if (!bypassStarted)
            {
                if (!_started)
                {
                    throw new Exception("Setup not called");
                }
            }
        
            var response = await TransportClient.ExecuteRequestAsync(uri, verb, body, cancelToken);
            if (response.StatusCode != System.Net.HttpStatusCode.OK &&
                response.StatusCode != System.Net.HttpStatusCode.Created)
            {
                throw new Exception($"Code = {response.StatusCode}, Body = {response.Body}");
            }

            return response;
        }
        #endregion

        #region ITransportClient events
        #region Events subscription

        /// <summary>
        /// Each handler attached here is detached in UnsubscribeTransportClient; a handler added to
        /// one list must be added to the other.
        /// </summary>
        private void SubscribeTransportClient()
        {
            if (TransportClient != null)
            {
                TransportClient.VideoReceiveErrorDetails += OnVideoReceiveErrorDetails;
                TransportClient.VideoReceivePlayerState += OnVideoReceivePlayerState;
                TransportClient.VideoReceivePlaySpeedChange += OnVideoReceivePlaySpeedChange;
                TransportClient.VideoReceiveStreamingConnectionStatus += OnVideoReceiveStreamingConnectionStatus;
                TransportClient.VideoReceiveTimelineContent += OnVideoReceiveTimelineContent;
                TransportClient.VideoTeardown += OnVideoTeardown;
                TransportClient.VideoExportProgress += OnVideoExportProgress;
                TransportClient.VideoReceiveJpeg += OnVideoReceiveJpeg;
                TransportClient.VideoReceiveSegmentH264 += OnVideoReceiveSegmentH264;
				TransportClient.VideoReceiveRawH264 += OnVideoReceiveRawH264;
            }
        }

        private void UnsubscribeTransportClient()
        {
            if (TransportClient != null)
            {
                TransportClient.VideoReceiveErrorDetails -= OnVideoReceiveErrorDetails;
                TransportClient.VideoReceivePlayerState -= OnVideoReceivePlayerState;
                TransportClient.VideoReceivePlaySpeedChange -= OnVideoReceivePlaySpeedChange;
                TransportClient.VideoReceiveStreamingConnectionStatus -= OnVideoReceiveStreamingConnectionStatus;
                TransportClient.VideoReceiveTimelineContent -= OnVideoReceiveTimelineContent;
                TransportClient.VideoTeardown -= OnVideoTeardown;
                TransportClient.VideoExportProgress -= OnVideoExportProgress;
                TransportClient.VideoReceiveJpeg -= OnVideoReceiveJpeg;
                TransportClient.VideoReceiveSegmentH264 -= OnVideoReceiveSegmentH264;
				TransportClient.VideoReceiveRawH264 -= OnVideoReceiveRawH264;
            }
        }
        #endregion

        #region SignalR receive
        /// <summary>
        /// OnStreamTeardown runs first because it clones StreamInstance for reconnection. Nulling
        /// the instance afterwards makes the frame handlers drop frames until the next setup.
        /// </summary>
        private void OnVideoTeardown(object sender, Args.TeardownArgs e)
        {
            OnStreamTeardown(e.Reason);
            StreamInstance = null;
        }

        private void OnVideoReceiveTimelineContent(object sender, Args.ReceiveTimelineContentArgs e)
        {
            // The cache merges the new content and returns the update that is passed on.
            OnReceiveTimelineContent(EventCache.Add(e.Content));
        }

        protected virtual void OnReceiveTimelineContent(Common.TimelineEventsUpdate update)
        {
            Info.Timeline = update.Range;
            Info.TimelineContent = update.Events;
            TimelineDataChanged?.Invoke(this, new Common.TimelineUpdateEventArgs(update.Range, update.Events));
        }

        private void OnVideoReceiveStreamingConnectionStatus(object sender, Args.ReceiveStreamingConnectionStatusArgs e)
        {
            OnReceiveStreamingConnectionStatus(e.Status);
        }

        private void OnVideoReceivePlaySpeedChange(object sender, Args.ReceivePlaySpeedChangeArgs e)
        {
            OnReceivePlaySpeedChange(e.PlaySpeedChange);
        }

        private void OnVideoReceivePlayerState(object sender, Args.ReceivePlayerStateArgs e)
        {
            OnReceivePlayerState(e.State);
        }

        private void OnVideoReceiveErrorDetails(object sender, Args.ReceiveErrorDetailsArgs e)
        {
            OnReceiveErrorDetails(e.ErrorDetails);
        }

        private void OnVideoExportProgress(object sender, Args.ReceiveExportProgressArgs e)
        {
            OnReceiveExportProgress(e.ExportProgress);
        }
        #endregion
        #region Signalr handling
        /// <summary>
        /// Chooses between reconnecting and stopping. It reconnects only when enabled, no
        /// reconnection is in progress, the player was Buffering or Playing, and a property
        /// snapshot exists. Any other case marks the player Stopped and raises TeardownReceived.
        /// The snapshot prefers _lastProperties so property changes made since setup survive.
        /// </summary>
        protected virtual void OnStreamTeardown(string reason)
        {
            if (_reconnectionState != ReconnectingState.None)
            {
                return;
            }

            _error = reason;

            if (EnableAutomaticReconnection)
            {
                // Intentionally not reconnecting if in seek or pause last
                if (_reconnectionState == ReconnectingState.None &&
                    (Info.State == Common.PlayerState.Buffering ||
                     Info.State == Common.PlayerState.Playing))
                {
                    if (_lastProperties == null)
                    {
                        _reconnectProperties = StreamInstance.Clone();
                    }
                    else
                    {
                        _reconnectProperties = _lastProperties;
                    }

                    if (_reconnectProperties != null)
                    {
                        // The live flag and last frame time are captured now because
                        // ReconnectVideo runs later, after StopAsync has reset Info.
                        _reconnectLiveState = _isLive;
                        _currentTimeOnReconnect = CurrentTime;
                        _reconnectionState = ReconnectingState.Requested;
                        _debouncerReconnect?.Trigger();

                        IsLoading = true;

                        // Allow the UI to privide some feedback that we're rebooting the video
                        Info.State = Common.PlayerState.Starting;
                        Info.StreamingStatus = Common.StreamingConnectionStatus.Initializing;
                        IsReconnecting = true;

                        StateChanged?.Invoke(this, EventArgs.Empty);
                        ModeChanged?.Invoke(this, EventArgs.Empty);
                        return;
                    }
                }
            }

            Info.State = Common.PlayerState.Stopped;
            TeardownReceived?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The numeric state is cast straight to the player-state enum. IsLoading stays set through
        /// the five waiting states; for example Buffering keeps it set, while Playing clears it.
        /// </summary>
        protected virtual void OnReceivePlayerState(PlayerState playerState)
        {
            Info.State = (Common.PlayerState)playerState.State;

            if (State != Common.PlayerState.AwaitingSynchronizedTime &&
                State != Common.PlayerState.WaitingForArchiverData &&
                State != Common.PlayerState.Starting &&
                State != Common.PlayerState.Buffering &&
                State != Common.PlayerState.Requesting)
            {
                IsLoading = false;
            }

            StateChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The numeric status is cast straight to the connection-status enum before listeners are
        /// notified.
        /// </summary>
        protected virtual void OnReceiveStreamingConnectionStatus(StreamingStatus status)
        {
            Info.StreamingStatus = (Common.StreamingConnectionStatus)status.State;
            StreamingStatusChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnReceiveErrorDetails(ErrorDetails errorDetails)
        {
            // The error text is kept, and the state becomes Error before ErrorReceived fires.
            _error = errorDetails.Value;
            Info.State = Common.PlayerState.Error;
            ErrorReceived?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnReceiveExportProgress(ExportProgress exportProgress)
        {
            // Copies the status and progress into new event args for listeners.
            ExportProgress?.Invoke(this, new Common.ExportProgressArgs(exportProgress.Status, exportProgress.Progress));
        }

        protected virtual void OnReceivePlaySpeedChange(PlaySpeedChange speedChange)
        {
            // Stores the reported speed in Info before SpeedChanged fires.
            Info.PlaySpeed = speedChange.Value;
            SpeedChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion
        #region Media receive
        /// <summary>
        /// Accepts frames only for the current stream. Frames with generation 0 or 1 always pass,
        /// and higher generations must equal the current one; for example, with current generation
        /// 5, a frame tagged 4 is dropped and one tagged 1 is kept. The try/catch keeps exceptions
        /// inside this async void handler.
        /// </summary>
        protected virtual async void OnVideoReceiveSegmentH264(object sender, Args.ReceiveSegmentH264Args e)
        {
            try
            {
                if (StreamInstance == null || e.StreamId != StreamInstance.StreamId)
                {
                    return;
                }

                if (e.Generation > 1 && e.Generation != CurrentGeneration.Number)
                {
                    return;
                }
                
                // Only the first accepted frame after a request records FirstFrameTime and stops
                // the timer callback from overriding the current time.
                if (_firstFrame)
                {
                    Info.FirstFrameTime = DateTime.Now - _startTime;
                    _firstFrame = false;
                }
                
                Info.LastFrameTime = e.FrameTime;
                Info.CurrentVideoFormat = Common.SupportedVideoFormat.H264;

                _frameRateComputation.AddFrame();
				await _bitrateComputation.AddBytesAsync((uint)e.Buffer.Length).ConfigureAwait(false);

                // Rates are updated before listeners are notified, so handlers see the latest
                // FrameRate and BitRate.
                await ComputeRateAsync().ConfigureAwait(false);

                H264SegmentReceived?.Invoke(this, e);
                CurrentTimeChanged?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

	    /// <summary>
	    /// Same flow as the segment handler, but without a generation filter, so frames are checked
	    /// only against the stream id.
	    /// </summary>
	    protected virtual async void OnVideoReceiveRawH264(object sender, Args.ReceiveRawH264Args e)
	    {
		    try
		    {
			    if (StreamInstance == null || e.StreamId != StreamInstance.StreamId)
			    {
				    return;
			    }

			    if (_firstFrame)
			    {
				    Info.FirstFrameTime = DateTime.Now - _startTime;
				    _firstFrame = false;
			    }

                Info.LastFrameTime = e.FrameInfo.Timestamp;
			    Info.CurrentVideoFormat = Common.SupportedVideoFormat.RawH264;

			    _frameRateComputation.AddFrame();
			    await _bitrateComputation.AddBytesAsync((uint) e.Data.Length).ConfigureAwait(false);

			    await ComputeRateAsync().ConfigureAwait(false);

			    RawH264Received?.Invoke(this, e);
			    CurrentTimeChanged?.Invoke(this, EventArgs.Empty);
		    }
		    catch (Exception ex)
		    {
			    Console.WriteLine(ex.ToString());
		    }
	    }

        /// <summary>
        /// Same filtering and bookkeeping as the H.264 segment handler. CurrentFrame is stored
        /// before FrameReceived fires, so listeners can read it from the client.
        /// </summary>
        protected virtual async void OnVideoReceiveJpeg(object sender, Args.ReceiveJpegArgs e)
        {
            try
            {
                if (StreamInstance == null || e.StreamId != StreamInstance.StreamId)
                {
                    return;
                }

                if (e.Generation > 1 && e.Generation != CurrentGeneration.Number)
                {
                    return;
                }

                if (_firstFrame)
                {
                    Info.FirstFrameTime = DateTime.Now - _startTime;
                    _firstFrame = false;
                }

                Info.LastFrameTime = e.Timestamp;
                Info.CurrentVideoFormat = Common.SupportedVideoFormat.MJpeg;

                _frameRateComputation.AddFrame();
                await _bitrateComputation.AddBytesAsync((uint)e.Data.Length).ConfigureAwait(false);

                await ComputeRateAsync().ConfigureAwait(false);

                CurrentFrame = e.Data;

                // Direct JPEG frame consumption
                var args = new Common.FrameEventArgs(e.Data, e.Timestamp);

                FrameReceived?.Invoke(this, args);
                CurrentTimeChanged?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Holds only the latest accepted JPEG frame; the H.264 handlers do not update it.
        /// </summary>
        public byte[] CurrentFrame { get; private set; }
		#endregion
		#endregion
		#endregion
    }

}
