/*
 * Streams video for one stream id from the mobile REST server and passes its frames and status
 * events on to the player. A player-state event for the current stream starts a single
 * long-running pull. The pull reads the selected stream's info, then opens a chunked POST on which
 * it signals readiness for frames, then reads framed records from a GET response. JPEG frames go
 * through a jitter buffer before VideoReceiveJpeg is raised, while H.264 segments and raw frames
 * are raised directly. Cancellation is shared through _cancelTokenPuller; WaitTaskCompleted
 * cancels it, waits briefly for both tasks and clears StreamId, so events for the old stream are
 * then ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Media.Gateway.Client.Transport;
using System.IO;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Media.Gateway.Client.Args;
using System.Collections.Concurrent;
using Lantedor.Media.Gateway.Client.Common;
using Newtonsoft.Json;

namespace Lantedor.Mobile.Client.Video
{
    public class MobileTransportClient : ITransportClient, IJpegTransportClient, IH264TransportClient, IDisposable
    {
        protected const string ConsoleId = nameof(MobileTransportClient);


        /// <summary>
        /// Length of one scoring window in seconds; it is multiplied by the stream's frame rate to
        /// get the frames per window, e.g. 15 fps gives 150 frames.
        /// </summary>
        protected const int ScorePeriodInSec = 10;

        /// <summary>
        /// Reception delay in milliseconds above which a window is judged unhealthy, whatever its
        /// score.
        /// </summary>
        protected const int ScoreMaxReceptionDelay = 1500;

        /// <summary>
        /// Score percent below which a window is judged unhealthy; 100 means frames arrived exactly
        /// at the stream's frame rate.
        /// </summary>
        protected const int MinReceptionScore = 80;

        protected MobileClient _mobileClient;

        private StreamUsage _serverSelectedStreamUsage = StreamUsage.LiveLowestResolution;


        /// <summary>
        /// Time to wait between each failed attempt to check for connectivity
        /// </summary>
        protected readonly TimeSpan TimeToWaitBeforeCheckingConnection = TimeSpan.FromSeconds(2);

        /// <summary>
        /// True if the dispose method has already been called.
        /// </summary>
        protected bool _disposed = false;

        protected SemaphoreSlim _lock = new SemaphoreSlim(1);

        /// <summary>
        /// The cancellation token for video pull streams
        /// </summary>
        protected CancellationTokenSource _cancelTokenPuller = new CancellationTokenSource();

        /// <summary>
        /// True when the pull task is initiated
        /// </summary>
        protected bool _pullStarted = false;

        /// <summary>
        /// The object responsible for managing the video flow from jpeg extraction to display.
        /// </summary>
        protected JitterBuffer<ReceiveJpegArgs> _jitterBuffer = new JitterBuffer<ReceiveJpegArgs>(500);

        /// <summary>
        /// The current stream id.
        /// </summary>
        protected Guid _streamId = Guid.Empty;

        /// <summary>
        /// The last player state.
        /// </summary>
        protected PlayerState _lastState = PlayerState.Invalid;

        /// <summary>
        /// The task that handles the jpeg pull.
        /// </summary>
        protected Task _pullTask = null;

        /// <summary>
        /// The task used to tell the podium we are ready to catch a new frame
        /// </summary>
        protected Task _frameReadyTask = null;

        /// <summary>
        /// The buffer that gets filled with the jpeg frame header data
        /// </summary>
        protected byte[] _frameHeader = new byte[16];

        /// <summary>
        /// The Rest End-Point used to test connectivity
        /// </summary>
        protected string _restConnectionTestUrl = "v2/help";

        /// <summary>
        /// Tell the web request task to request a new jpeg
        /// </summary>
        private AsyncAutoResetEvent _frameReady = new AsyncAutoResetEvent();

        /// <summary>
        /// The drift between Role computer clock and mobile clock
        /// </summary>
        protected TimeSpan? _roleClockDrift = null;
        /// <summary>
        /// Set at the end of each scoring window, and cleared when a frame header cannot be read
        /// while scoring is on; it stays false until the first full window has been scored.
        /// </summary>
        public bool ReceptionHealthy { get; private set; } = false;



        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mobileClient"></param>
        public MobileTransportClient(MobileClient mobileClient)
        {
            _mobileClient = mobileClient;

            ServerAddress = mobileClient.Rest.RestServerUrl;

            (_mobileClient.Rest as MobileRestConnection).VideoReceiveErrorDetails += OnVideoReceiveErrorDetails;
            (_mobileClient.Rest as MobileRestConnection).VideoReceivePlayerState += OnVideoReceivePlayerState;
            (_mobileClient.Rest as MobileRestConnection).VideoReceivePlaySpeedChange += OnVideoReceivePlaySpeedChange;
            (_mobileClient.Rest as MobileRestConnection).VideoReceiveStreamingConnectionStatus += OnVideoReceiveStreamingConnectionStatus;
            (_mobileClient.Rest as MobileRestConnection).VideoReceiveTimelineContent += OnVideoReceiveTimelineContent;
            (_mobileClient.Rest as MobileRestConnection).VideoTeardown += OnVideoTeardown;

            // JPEG frames added by ParseVideoStream leave the jitter buffer through this handler,
            // which raises VideoReceiveJpeg.
            _jitterBuffer.BufferReady += OnJitterBufferBufferReady;

            // An optional "Jitter" advanced setting overrides the buffer's desired jitter duration
            // in milliseconds; otherwise the buffer keeps its own value.
            if (mobileClient.AdvancedSettings.TryGetValue("Jitter", out int jitterDuration))
            {
                _jitterBuffer.DesiredJitterDurationInMs = jitterDuration;
            }
        }


        /// <summary>
        /// Dispose the pull task and everything related to it
        /// </summary>
        public void Dispose()
        {
            // _disposed is set before waiting, so the pull and frame-ready loops, which check it,
            // stop on their next pass; a second call does nothing.
            if (_disposed == false)
            {
                _disposed = true;

                // Cancels the pull and waits up to four seconds for its tasks before the handlers
                // are removed and the jitter buffer is disposed.
                WaitTaskCompleted();

                if (_mobileClient != null && _mobileClient.Rest != null)
                {
                    (_mobileClient.Rest as MobileRestConnection).VideoReceiveErrorDetails -= OnVideoReceiveErrorDetails;
                    (_mobileClient.Rest as MobileRestConnection).VideoReceivePlayerState -= OnVideoReceivePlayerState;
                    (_mobileClient.Rest as MobileRestConnection).VideoReceivePlaySpeedChange -= OnVideoReceivePlaySpeedChange;
                    (_mobileClient.Rest as MobileRestConnection).VideoReceiveStreamingConnectionStatus -= OnVideoReceiveStreamingConnectionStatus;
                    (_mobileClient.Rest as MobileRestConnection).VideoReceiveTimelineContent -= OnVideoReceiveTimelineContent;
                    (_mobileClient.Rest as MobileRestConnection).VideoTeardown -= OnVideoTeardown;
                }

                _jitterBuffer.Dispose();
            }
        }

        /// <inheritdoc />
        public Task<string> LoadBalanceAsync(bool playback)
        {
            // This transport offers no load balancing; any call throws.
            throw new NotSupportedException();
        }

        public Task<TransportClientResponse> SetupConnectionAsync()
        {
            // Cancels any previous pull first. A new source is made for the next pull, while
            // running loops keep the cancelled source and stop.
            if (_cancelTokenPuller != null)
            {
                _cancelTokenPuller.Cancel();
            }

            // Start point of the first-frame timing that FirstFrame reports.
            _jitterBuffer.StartTimeStamp = DateTime.UtcNow;

            _cancelTokenPuller = new CancellationTokenSource();

            return Task.FromResult(new TransportClientResponse(HttpStatusCode.OK, false));
        }

        /// <inheritdoc />
        public Task<WebResponse> ExecuteRawRequestAsync(string uri, string verb, string body, CancellationToken? cancelToken = null)
        {
            // Passes the uri on unchanged, unlike ExecuteRequestAsync, which adds the media/
            // prefix.
            return _mobileClient.Rest.ExecuteWebRequestWithRetryAsync(uri, verb, body, cancelToken: cancelToken);
        }

        /// <inheritdoc />
        public async Task<TransportClientResponse> ExecuteRequestAsync(string uri, string verb, string body, CancellationToken? cancelToken = null)
        {
            // A DELETE, in any letter case, first cancels and waits for the running pull tasks and
            // clears StreamId before the request is sent.
            if (verb.ToLower() == "delete")
            {
                WaitTaskCompleted();
            }

            // Gateway requests go under media/ on the mobile REST server, e.g. "abc" becomes
            // "media/abc".
            uri = "media/" + uri;

            IRestResponse response = await _mobileClient.Rest.ExecuteRequestAsync(uri, verb, body, cancelToken).ConfigureAwait(false);

            // Copies the REST response field by field into the transport's own response type.
            TransportClientResponse clientResponse = new TransportClientResponse();
            clientResponse.Body = response.Body;
            clientResponse.Cancelled = response.Cancelled;
            clientResponse.ContentLength = response.ContentLength;
            clientResponse.ContentType = response.ContentType;
            clientResponse.StatusCode = response.StatusCode;
            clientResponse.Headers = response.Headers;

            // A 404 is taken to mean the stream no longer exists: the pull is stopped and
            // VideoTeardown is raised with the reason "Not Found".
            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                WaitTaskCompleted();

                VideoTeardown?.Invoke(this, new TeardownArgs(StreamId, "Not Found"));
            }

            return clientResponse;
        }

        /// <inheritdoc />
        public Task StopAsync()
        {
            // Nothing to stop here; pulls end through WaitTaskCompleted or Dispose.
            return Task.CompletedTask;
        }

        public async Task<Lantedor.Media.Gateway.Client.Common.Stream> GetSelectedStreamInfoAsync()
        {
            // Asks the mobile endpoint which stream the server selected for StreamId and
            // deserializes the JSON body.
            IRestResponse response = await _mobileClient.Rest.ExecuteRequestAsync($"/mobile/videoqualityinfo/{StreamId}", HttpMethod.Get.Method).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<Media.Gateway.Client.Common.Stream>(response.Body);
        }

        /// <summary>
        /// Pull the video stream from the throttler
        /// </summary>
        /// <returns>The async task</returns>
        private async Task PullVideoStreamAsync()
        {
            try
            {
                // Continuous loop to be able to close and recreate stream pulling with podium
                var continuePulling = true;

                // Captured once at start, so a later SetupConnectionAsync that replaces
                // _cancelTokenPuller does not affect this loop; only cancelling this source stops
                // it.
                var cancelTokenPuller = _cancelTokenPuller;

                //pull the stream info of the stream direclty from the podium server
                var streamInfo = await GetSelectedStreamInfoAsync().ConfigureAwait(false);

                // Sizes the scoring window from the server's frame rate. E.g. 15 fps gives 1000/15
                // ≈ 66.7 ms per frame and 15 × 10 = 150 frames per window. Without a positive
                // rate, scoring is turned off.
                if (ReceptionScoreEnabled)
                {
                    _serverSelectedStreamUsage = streamInfo.LiveStreamUsage.Value;

                    if (streamInfo.Fps.HasValue && streamInfo.Fps.Value > 0)
                    {
                        _scoreImageCount = (int)streamInfo.Fps.Value;

                        _scoreAverageFrameDelay = 1000.0 / streamInfo.Fps.Value;
                    }
                    else
                    {
                        ReceptionScoreEnabled = false;
                    }

                    _scoreImageCount *= ScorePeriodInSec;
                }

                // The frame-ready POST runs alongside the read loop with the same cancellation
                // source, so either side can stop the other.
                _frameReadyTask = JpegFrameReadyTask(cancelTokenPuller);

                // Each pass opens a new GET on the pull stream. ReadVideoStream returns true when
                // the stream failed but the connectivity check then passed, which makes the loop
                // reconnect; it returns false to stop.
                while (continuePulling && !cancelTokenPuller.IsCancellationRequested)
                {
                    var webResponse = await _mobileClient.Rest
                        .ExecuteWebRequestWithRetryAsync($"/Mobile/videopullstream/{StreamId}", "GET",
                                                         null,
                                                         x =>
                                                         {
                                                             // Unbuffered reads let each record be parsed as it
                                                             // arrives instead of after the whole response.
                                                             x.ContentType = "application/octet-stream";
                                                             x.AllowReadStreamBuffering = false;
                                                             x.AllowWriteStreamBuffering = false;
                                                         }, cancelTokenPuller.Token)
                        .ConfigureAwait(false);

                    using (var streamRead = webResponse.GetResponseStream())
                    {
                        using (var streamReader = new AsyncStreamReader(streamRead))
                        {
                            continuePulling = await ReadVideoStream(streamReader);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only written to the console; the finally block still reports the
                // teardown.
                Console.WriteLine("Video pull failed with " + ex.ToString());
            }
            finally
            {
                // However the pull ended, the flag is cleared so a later player-state event can
                // start a new pull, and listeners get a "Stream closed" teardown.
                _pullStarted = false;
                var args = new TeardownArgs(StreamId, "Stream closed");
                VideoTeardown?.Invoke(this, args);
            }

            _pullStarted = false;
        }



        /// <summary>
        /// Keeps one chunked POST open for the whole pull. It writes a value each time a frame is
        /// wanted, the first at once, then waits until _frameReady is set. The loop ends on
        /// dispose, log-off, the pull flag clearing or cancellation, after which the response is
        /// read to complete the request.
        /// </summary>
        private async Task JpegFrameReadyTask(CancellationTokenSource cancelTokenPuller)
        {
            try
            {
                var frameReadyRequest = await _mobileClient.Rest.BuildRequestAsync($"/Mobile/framereadystream/{StreamId}", "POST", null).ConfigureAwait(false);
                // -1 disables the request timeout, since this request stays open as long as the
                // pull runs.
                frameReadyRequest.Timeout = -1;
                frameReadyRequest.AllowWriteStreamBuffering = false;
                frameReadyRequest.AllowReadStreamBuffering = false;
                frameReadyRequest.ContentType = "application/octet-stream";
                // Chunked sending lets each small write reach the server without a known content
                // length.
                frameReadyRequest.SendChunked = true;

                var stream = await frameReadyRequest.GetRequestStreamAsync().ConfigureAwait(false);

                using (var streamWriter = new AsyncStreamWriter(stream))
                {
                    while (!_disposed && !cancelTokenPuller.IsCancellationRequested && _mobileClient.IsLoggedOn && _pullStarted)
                    {
                        await streamWriter.WriteAsync(1).ConfigureAwait(false);
                        // Flushed at once so the server sees the signal without waiting for more
                        // data.
                        await stream.FlushAsync().ConfigureAwait(false);
                        await _frameReady.WaitAsync(cancelTokenPuller.Token).ConfigureAwait(false);
                    }
                }
                
                await frameReadyRequest.GetResponseAsync();
            }
            catch (Exception ex)
            {
                await _mobileClient.DiagnosticManager.SendTraceAsync("Information", _mobileClient.DebugAppName, "FrameReadyTask failed", ex.ToString()).ConfigureAwait(false);

                // Cancelling the shared source also stops ReadVideoStream and the pull loop, so a
                // failed frame-ready channel ends the whole pull.
                cancelTokenPuller.Cancel();
            }
        }

        /// <summary>
        /// Loop to get the video stream
        /// </summary>
        /// <param name="streamReader">The video stream</param>
        /// <returns>Return true if retry to connect to podium</returns>
        protected async Task<bool> ReadVideoStream(AsyncStreamReader streamReader)
        {
            // Captured once, as in PullVideoStreamAsync, so a newer source made by
            // SetupConnectionAsync does not change which token this loop watches.
            var cancelTokenPuller = _cancelTokenPuller;
            while (!_disposed && !cancelTokenPuller.IsCancellationRequested && _mobileClient.IsLoggedOn && _pullStarted)
            {
                // The per-frame linked source combines pull cancellation with the 2 s limit and is
                // disposed after each frame.
                using (var cancelToken = CancellationTokenSource.CreateLinkedTokenSource(cancelTokenPuller.Token))
                {
                    try
                    {
                        // Arbitrary value to limit wait time per image
                        cancelToken.CancelAfter(2 * 1000);
                        // ParseVideoStream returns false on the end-of-stream header or a short
                        // body read; this ends pulling without a retry.
                        if (await ParseVideoStream(streamReader, cancelToken.Token).ConfigureAwait(false) == false)
                        {
                            return false;
                        }
                    }
                    catch (Exception)
                    {
                        // When only the 2 s limit fired on a still-running pull, no frame came in
                        // time, so another is requested and the loop goes on. Any other failure,
                        // including an oversized or invalid frame, leads to the connectivity
                        // check.
                        if (!_disposed && !cancelTokenPuller.IsCancellationRequested && _mobileClient.IsLoggedOn &&
                            cancelToken.IsCancellationRequested)
                        {
                            _frameReady.Set();
                        }
                        else
                        {
                            // Polls the help endpoint every 2 seconds until it answers 200 OK,
                            // then returns true so a new pull stream is opened. If the pull is
                            // cancelled first, the outer loop ends and false is returned.
                            while (!cancelTokenPuller.IsCancellationRequested)
                            {
                                await Task.Delay(TimeToWaitBeforeCheckingConnection);

                                if (await CheckConnectivity())
                                {
                                    _mobileClient.DiagnosticManager.TraceLocal("Information", _mobileClient.DebugAppName, "Video pull failed", "retrying because connection seems to be alive");

                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Any exception from the request counts as no connectivity, so the caller keeps waiting.
        /// </summary>
        private async Task<bool> CheckConnectivity()
        {
            try
            {
                var response = await _mobileClient.Rest.ExecuteRequestAsync(_restConnectionTestUrl, "GET");

                return response.StatusCode == HttpStatusCode.OK;
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
                // ignored
            }

            return false;
        }
        /// <summary>
        /// Parses the video stream and send frames for display.
        /// </summary>
        /// <param name="streamReader">The video stream</param>
        /// <returns>Return true if retry to connect to podium</returns>
        protected async Task<bool> ParseVideoStream(AsyncStreamReader streamReader, CancellationToken token)
        {
            // Each record starts with a 16-byte header: bytes 0–3 hold the data size, 4–11 the
            // production time in UTC ticks, and 12–15 the generation. All three are read with
            // BitConverter in the machine's byte order. Only the header read is bound to the 2 s
            // token.
            var readResult = await streamReader.ReadStreamAsync(_frameHeader, 16, token).ConfigureAwait(false);

            var dataSize = BitConverter.ToInt32(_frameHeader, 0);

            // A size of -1 skips this frame and asks for another without ending the stream. A
            // failed header read throws, so the caller handles it as a timeout or a lost connection.
            if (dataSize == -1 || readResult == false)
            {
                if (ReceptionScoreEnabled && readResult == false)
                {
                    ReceptionHealthy = false;
                }
                if (readResult == false)
                {
                    throw new IOException("Frame header could not be read");
                }
                //Request a new jpeg image
                _frameReady.Set();
                return true;
            }

            // When the header is empty, it means that there is nothing more to stream. Indicating a teardown.
            if (dataSize == 0)
            {
                return false;
            }

            var ticks = BitConverter.ToInt64(_frameHeader, 4);
            var dt = new DateTime(ticks, DateTimeKind.Utc);
            var generation = BitConverter.ToInt32(_frameHeader, 12);

            // 2 MiB (2,097,152 bytes) caps the allocation; a larger size throws, which
            // ReadVideoStream treats as a failed connection.
            if (dataSize > 2 * 1024 * 1024)
            {
                throw new Exception($"Image too big?!? {dataSize}");
            }

            // H.264 segments carry their own size after the header, then the bytes, then a JSON
            // string describing the segment; the header's size is only checked against the cap.
            if (generation == Generation.GenerationH264)
            {
                var h264DataSize = await streamReader.ReadIntAsync().ConfigureAwait(false);
                if (h264DataSize.Value < 0 || h264DataSize.Value > 2 * 1024 * 1024)
                {
                    throw new Exception($"Segment size invalid?!? {h264DataSize.Value}");
                }
                var dataBuffer = new byte[h264DataSize.Value];
                // A short body read returns false and ends the pull, as with the end-of-stream
                // header.
                if (!await streamReader.ReadStreamAsync(dataBuffer, h264DataSize.Value).ConfigureAwait(false))
                {
                    return false;
                }
                var infoString = await streamReader.ReadStringAsync().ConfigureAwait(false);
                var info = JsonConvert.DeserializeObject<Media.Gateway.Client.Common.SignalREvent.SegmentInfo>(infoString);
                var segmentArgs = new ReceiveSegmentH264Args(StreamId, dataBuffer, info);

                // The first H.264 data of the stream fixes the first-frame time that FirstFrame
                // measures to.
                if (_jitterBuffer.FirstFrameTimeStamp.HasValue == false)
                {
                    _jitterBuffer.FirstFrameTimeStamp = DateTime.UtcNow;
                }

                VideoReceiveSegmentH264?.Invoke(this, segmentArgs);
            }
            else if (generation == Generation.GenerationH264RawFrame)
            {
                var h264DataSize = await streamReader.ReadIntAsync().ConfigureAwait(false);
                if (h264DataSize.Value < 0 || h264DataSize.Value > 2 * 1024 * 1024)
                {
                    throw new Exception($"Frame size invalid?!? {h264DataSize.Value}");
                }
                var dataBuffer = new byte[h264DataSize.Value];
                if (!await streamReader.ReadStreamAsync(dataBuffer, h264DataSize.Value).ConfigureAwait(false))
                {
                    return false;
                }
                var infoString = await streamReader.ReadStringAsync().ConfigureAwait(false);
                var info = JsonConvert.DeserializeObject<Media.Gateway.Client.Common.SignalREvent.RawH264FrameInfo>(infoString);
                var rawH264FrameArgs = new ReceiveRawH264Args(StreamId, dataBuffer, info);

                if (_jitterBuffer.FirstFrameTimeStamp.HasValue == false)
                {
                    _jitterBuffer.FirstFrameTimeStamp = DateTime.UtcNow;
                }

                // Raw H.264 frames always update the delay, JPEG frames only when IsLive is set,
                // and H.264 segments never do.
                CalculateReceptionDelay(dt);

                VideoReceiveRawH264?.Invoke(this, rawH264FrameArgs);
            }          
            else
            {
                var dataBuffer = new byte[dataSize];

                if (!await streamReader.ReadStreamAsync(dataBuffer, dataSize).ConfigureAwait(false))
                {
                    return false;
                }

                var args = new ReceiveJpegArgs(StreamId, dataBuffer, dt, generation);

                // JPEG frames are not raised here: they are handed to the jitter buffer with their
                // production time and reach listeners later through OnJitterBufferBufferReady.
                await _jitterBuffer.AddBufferAsync(args, args.Timestamp).ConfigureAwait(false);

                if (IsLive)
                {
                    CalculateReceptionDelay(dt);
                }
                else
                {
                    // Outside live viewing the frame time is not compared to the clock, so the
                    // delay is reported as 0.
                    ReceptionDelay = 0;
                }
            }

            // Every parsed frame of any generation counts toward the scoring window.
            CalculateReceptionScore();

            // A non-zero Latency holds back the next header read by that many milliseconds.
            if (Latency != 0)
            {
                await Task.Delay(Latency).ConfigureAwait(false);
            }

            return true;
        }

        /// <summary>
        /// The first frame sets a baseline offset between the local and producer clocks, so the
        /// delay is relative to that frame rather than absolute. E.g. if the first frame is seen
        /// 300 ms after its production time, the drift is 300. A later frame seen 450 ms after
        /// gives |450 − 300| = 150 ms.
        /// </summary>
        private void CalculateReceptionDelay(DateTime frameProductionTime)
        {
            if (_roleClockDrift == null)
            {
                _roleClockDrift = DateTime.UtcNow - frameProductionTime;
                ReceptionDelay = 0;
                return;
            }

            var timeElapsed = DateTime.UtcNow - frameProductionTime;

            try
            {
                // If the TimeSpan arithmetic throws, the baseline is dropped and the next frame
                // sets a new one.
                ReceptionDelay = Math.Abs((int)(timeElapsed - _roleClockDrift.Value).TotalMilliseconds);
            }
            catch (Exception)
            {
                _roleClockDrift = null;
            }
        }

        /// <summary>
        /// Starts at -1 so the first counted frame lands on index 0 and opens the first window
        /// without scoring it.
        /// </summary>
        private int _scoreFrameIndex = -1;
        /// <summary>
        /// MaxValue marks that no window has started yet.
        /// </summary>
        private DateTime _scoreFirstFrameTimeStamp = DateTime.MaxValue;

        private double _scoreAverageFrameDelay = 0;
        /// <summary>
        /// Frames per window; replaced by the frame rate times ScorePeriodInSec when a pull starts
        /// with scoring on.
        /// </summary>
        private int _scoreImageCount = 15;

        private void CalculateReceptionScore()
        {
            if (ReceptionScoreEnabled == false)
            {
                return;
            }

            _scoreFrameIndex++;

            // At 15 fps the window is 150 frames, so the 150th frame after the opening one scores
            // it. The expected time is 66.7 × 151 ≈ 10,067 ms. If 12,000 ms actually passed, the
            // score is round(83.9) = 84, which is healthy when ReceptionDelay is at most 1500.
            if (_scoreFrameIndex % _scoreImageCount == 0)
            {
                // Calculate score
                if (_scoreFirstFrameTimeStamp != DateTime.MaxValue)
                {
                    var timeElapsed = DateTime.UtcNow - _scoreFirstFrameTimeStamp;

                    var timeExpected = _scoreAverageFrameDelay * (_scoreImageCount + 1);

                    ReceptionScore = (int)Math.Round((timeExpected / timeElapsed.TotalMilliseconds) * 100);

                    // Delay is checked first, so a high delay marks reception unhealthy even with
                    // a good score.
                    if (ReceptionDelay > ScoreMaxReceptionDelay)
                    {
                        ReceptionHealthy = false;
                    }
                    else if (ReceptionScore < MinReceptionScore)
                    {
                        ReceptionHealthy = false;
                    }
                    else
                    {
                        ReceptionHealthy = true;
                    }
                }

                // Each scoring point also opens the next window from now.
                _scoreFirstFrameTimeStamp = DateTime.UtcNow;
                _scoreFrameIndex = 0;
            }
        }

        public int ReceptionScore { get; private set; } = 0;

        public int ReceptionDelay { get; private set; } = 0;

        /// <summary>
        /// Milliseconds between the jitter buffer's start time, set in SetupConnectionAsync, and
        /// its first-frame time; 0 while either is unset.
        /// </summary>
        public int FirstFrame
        {
            get
            {
                if (_jitterBuffer != null && _jitterBuffer.StartTimeStamp.HasValue && _jitterBuffer.FirstFrameTimeStamp.HasValue)
                {
                    var e = _jitterBuffer.FirstFrameTimeStamp.Value - _jitterBuffer.StartTimeStamp.Value;
                    return (int)e.TotalMilliseconds;
                }

                return 0;
            }

        }

        /// <summary>
        /// Extra wait in milliseconds after each parsed frame; 0 disables it.
        /// </summary>
        public int Latency { get; set; } = 0;

        /// <summary>
        /// Read when the pull starts to size the scoring window, and turned off there if the stream
        /// reports no positive frame rate.
        /// </summary>
        public bool ReceptionScoreEnabled { get; set; } = false;

        /// <summary>
        /// Decides whether JPEG frames update ReceptionDelay.
        /// </summary>
        public bool IsLive { get; set; }

        /// <inheritdoc />
        public string ConnectionId => _mobileClient.Rest.StreamerConnectionId;

        /// <summary>
        /// Stream ID from the current server
        /// </summary>
        public Guid StreamId
        {
            // Events from the REST connection are passed on only when their stream id matches this
            // value; WaitTaskCompleted resets it to Guid.Empty.
            get => _streamId;
            set => _streamId = value;
        }

        /// <inheritdoc />
        public event EventHandler<ReceiveTimelineContentArgs> VideoReceiveTimelineContent;

        /// <inheritdoc />
        public event EventHandler<TeardownArgs> VideoTeardown;

        /// <inheritdoc />
        public event EventHandler<ReceivePlayerStateArgs> VideoReceivePlayerState;

        /// <inheritdoc />
        public event EventHandler<ReceiveStreamingConnectionStatusArgs> VideoReceiveStreamingConnectionStatus;

        /// <inheritdoc />
        public event EventHandler<ReceiveErrorDetailsArgs> VideoReceiveErrorDetails;

        /// <inheritdoc />
        public event EventHandler<ReceivePlaySpeedChangeArgs> VideoReceivePlaySpeedChange;

        /// <inheritdoc />
        public event EventHandler<ReceiveJpegArgs> VideoReceiveJpeg;

        /// <summary>
        /// Raised from the pull task for each H.264 segment, bypassing the jitter buffer.
        /// </summary>
        public event EventHandler<ReceiveSegmentH264Args> VideoReceiveSegmentH264;

        /// <summary>
        /// Raised from the pull task for each raw H.264 frame, after ReceptionDelay is updated.
        /// </summary>
        public event EventHandler<ReceiveRawH264Args> VideoReceiveRawH264;  

        /// <inheritdoc />       
        public event EventHandler<ReceiveExportProgressArgs> VideoExportProgress;

        public SupportedCommunicationFormat SupportedCommunicationFormat => SupportedCommunicationFormat.JPEG;

        /// <inheritdoc />
        public string ServerAddress { get; set; }

        #region TeardownHandling

        /// <summary>
        /// Teardowns for other streams are dropped; for this one the pull is stopped before
        /// listeners are told.
        /// </summary>
        private void OnVideoTeardown(object sender, TeardownArgs e)
        {
            if (e.StreamId != StreamId)
            {
                // Ignore teardown from other streams
                return;
            }

            WaitTaskCompleted();

            VideoTeardown?.Invoke(this, e);
        }

        /// <summary>
        /// Blocks the caller: it cancels the shared pull source, then waits at most 4 seconds for
        /// both tasks together. Both task references and StreamId are then cleared whether or not
        /// the tasks finished, so later events for the old stream are ignored.
        /// </summary>
        private void WaitTaskCompleted()
        {
            _cancelTokenPuller.Cancel();

            var tasks = new List<Task>();

            if (_frameReadyTask != null)
            {
                tasks.Add(_frameReadyTask);
            }

            if (_pullTask != null)
            {
                tasks.Add(_pullTask);
            }

            if (tasks.Count > 0)
            {
                Task.WaitAll(tasks.ToArray(), 4 * 1000); // Limit wait time to 4 seconds...
            }

            _pullTask = null;
            _frameReadyTask = null;

            StreamId = Guid.Empty;
        }

        #endregion

        private void OnVideoReceiveTimelineContent(object sender, ReceiveTimelineContentArgs e)
        {
            if (e.StreamId != StreamId)
            {
                return;
            }

            VideoReceiveTimelineContent?.Invoke(this, e);
        }

        private void OnVideoReceiveStreamingConnectionStatus(object sender, ReceiveStreamingConnectionStatusArgs e)
        {
            if (e.StreamId != StreamId)
            {
                // Ignore connection status from other streams
                return;
            }

            VideoReceiveStreamingConnectionStatus?.Invoke(this, e);
        }

        private void OnVideoReceivePlaySpeedChange(object sender, ReceivePlaySpeedChangeArgs e)
        {
            if (e.StreamId != StreamId)
            {
                // Ignore play speed changes from other streams
                return;
            }

            VideoReceivePlaySpeedChange?.Invoke(this, e);
        }

        private void OnVideoReceivePlayerState(object sender, ReceivePlayerStateArgs e)
        {
            if (e.StreamId != StreamId)
                return;

            _lastState = (PlayerState)e.State.State;

            // The lock and _pullStarted let only one pull start per stream, even if several
            // player-state events arrive.
            lock (this)
            {
                if (_pullStarted == false)
                {
                    _pullStarted = true;

                    // StartNew with an async lambda returns a Task<Task>; Unwrap makes _pullTask
                    // complete when the pull itself ends, which WaitTaskCompleted waits on.
                    _pullTask = Task.Factory.StartNew(async () =>
                    {
                        try
                        {
                            await PullVideoStreamAsync().ConfigureAwait(false);
                        }
                        catch (Exception)
                        {
                            // An exception escaping the pull disposes this client, which cancels,
                            // unsubscribes and disposes the jitter buffer.
                            Dispose(); // Crash prevention
                        }


                    }, TaskCreationOptions.LongRunning).Unwrap();
                }
            }

            // Listeners get the state after any pull has been started.
            VideoReceivePlayerState?.Invoke(this, e);
        }

        private void OnVideoReceiveErrorDetails(object sender, ReceiveErrorDetailsArgs e)
        {
            if (e.StreamId != StreamId)
            {
                // Ignore error messagess from other streams
                return;
            }

            VideoReceiveErrorDetails?.Invoke(this, e);
        }

        /// <summary>
        /// Runs when the jitter buffer releases a JPEG frame, which is passed on unchanged with
        /// this client as sender.
        /// </summary>
        private void OnJitterBufferBufferReady(object sender, ReceiveJpegArgs e)
        {
            VideoReceiveJpeg?.Invoke(this, e);
        }
    }
}
