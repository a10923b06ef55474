// A stand-in for 021's CameraService (the Android camera, which doesn't run here): the phone's one
// camera, with no flashlight, sees the picture named by MEDIA_PICTURE_FILE, the file that makes the
// media plugin's camera available. Capture shows that picture as JPEG at the capture resolution
// (the preview) at the live stream's frame rate; recording registers the feed with the server and
// sends the frames to it, as 021's service does, until recording stops and the feed is ended.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Media.Gateway.Client.Args;
using Lantedor.Media.Gateway.Client.Common;
using Lantedor.Mobile.Client.Model;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Helpers;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Sdk.Rest.Client.Helpers;
using SkiaSharp;
using Xamarin.Forms;

namespace AndroidHost
{
    /// <summary>
    /// Capture decodes the picture once into a JPEG and starts two timers: one fires at the frame
    /// rate and one every second for the stats. Each capture tick sends that same JPEG to the
    /// preview (through the main thread) and to FrameReceived. While recording, each tick also
    /// queues the JPEG under the lock on _framesQueue, which also guards the timers, the capturing
    /// flag and the bit counter. One background thread blocks on _mutexRecording whenever recording
    /// is off. Otherwise it takes a frame from the queue and pushes it without waiting, but only
    /// once registration has given a camera id. Dispose sets that event so the thread can leave its
    /// loop.
    /// </summary>
    public sealed class CameraService : Bindable, ICameraService, IDisposable
    {
        /// <summary>
        /// Enqueue drops the oldest frame once the count exceeds this.
        /// </summary>
        private const int MaxQueueSize = 5;
        private const string ResolutionKey = "{C5A4BC07-1DE2-4487-84A8-33D40E0F9A12}";
        private const string FrameRateKey = "{4FA60F9F-BCF4-4E7A-89B2-914CFCAE8FC6}";

        /// <summary>
        /// The JPEG sizes the camera offers.
        /// </summary>
        private static readonly Resolution[] CameraResolutions =
        {
            new Resolution(1280, 720), new Resolution(640, 480), new Resolution(352, 288), new Resolution(320, 240), new Resolution(176, 144),
        };

        private readonly IConnectivityService _connectivityService;
        private readonly IPersistentSettingsService _persistentSettingsService;
        private readonly Queue<byte[]> _framesQueue = new Queue<byte[]>(MaxQueueSize);
        private readonly ManualResetEvent _mutexRecording = new ManualResetEvent(false);
        private IWorkspaceSecurityCenterClient _client;
        private Guid _cameraGuid;
        private Timer _captureTimer;
        private Timer _statsTimer;
        private Thread _threadSend;
        private byte[] _picture;
        private byte[] _currentFrame;
        private int _frameRate;
        private int _fps;
        private double _totalMBits;
        private bool _isCapturing;
        private bool _isDisposed;

        public CameraService(IConnectivityService connectivityService, IPersistentSettingsService persistentSettingsService)
        {
            _connectivityService = connectivityService;
            _persistentSettingsService = persistentSettingsService;
            _frameRate = _persistentSettingsService.LiveStreamFrameRate;
            VideoStats = new VideoStats();
            _persistentSettingsService.SettingsUpdated += OnSettingsUpdatedAsync;
            if (_connectivityService != null)
                _connectivityService.ConnectivityModified += OnConnectivityModified;
            MessagingCenter.Subscribe<Xamarin.Forms.Application>(this, "OnSleep", OnSleep);
            MessagingCenter.Subscribe<Xamarin.Forms.Application>(this, "OnResume", OnResume);
        }

        public bool SuspendCaptureOnSleep { get; set; } = true;

        public bool ResumeCaptureOnWake { get; set; }

        public byte[] CurrentFrame
        {
            get => _currentFrame;
            private set => SetProperty(ref _currentFrame, value);
        }

        public bool IsFlashlight => false;

        public bool IsRecording { get; private set; }

        public CameraState State { get; private set; }

        public bool SupportsFlashlight => false;

        public bool SupportsSwitchCameras => false;

        public IEnumerable<Resolution> SupportedResolutions { get; private set; }

        public VideoStats VideoStats { get; }

        public event EventHandler FlashlightChanged;

        public event EventHandler<CameraStateEventArgs> StateChanged;

        public event EventHandler<FrameEventArgs> FrameReceived;

        public event EventHandler<ReceiveSegmentH264Args> H264SegmentReceived;

        public event EventHandler<ReceiveRawH264Args> RawH264Received;

        public void Initialize(IWorkspaceSecurityCenterClient client)
        {
            // The first client is kept while the camera captures.
            if (_isCapturing)
                return;
            if (_client != null)
            {
                _client.Connected -= OnClientConnected;
                _client.Disconnected -= OnClientDisconnected;
            }
            _client = client;
            _client.Connected += OnClientConnected;
            _client.Disconnected += OnClientDisconnected;
        }

        public Task ToggleFlashlightAsync() => Task.CompletedTask;

        /// <summary>
        /// Opens the camera: false when the phone has none.
        /// </summary>
        public Task<bool> StartCameraCaptureAsync()
        {
            lock (_framesQueue)
            {
                if (_isCapturing)
                    return Task.FromResult(true);
                string file = Environment.GetEnvironmentVariable("MEDIA_PICTURE_FILE");
                Resolution resolution = _persistentSettingsService.LiveStreamResolution;
                try
                {
                    _picture = string.IsNullOrEmpty(file) ? null : Picture(file, resolution);
                }
                catch (Exception e)
                {
                    Xamarin.Forms.Application.Current.Trace("Cannot open the camera", e);
                    _picture = null;
                }
                if (_picture == null)
                    return Task.FromResult(false);

                SupportedResolutions = CameraResolutions;
                VideoStats.Format = "MJpeg";
                VideoStats.Resolution = resolution;
                _isCapturing = true;
                _captureTimer = new Timer(_ => OnCapture(), null, 0, 1000 / Math.Max(_frameRate, 1));
                _statsTimer = new Timer(_ => OnStatsTimer(), null, 1000, 1000);
                if (_threadSend == null)
                {
                    _threadSend = new Thread(OnThreadSend) { IsBackground = true, Name = "CameraSend" };
                    _threadSend.Start();
                }
            }
            SetCameraState(CameraState.Opened);
            return Task.FromResult(true);
        }

        public async Task<CameraActivationResponse> StartRecordingAsync()
        {
            // Set before the server registration, as the sending thread is then ready.
            IsRecording = true;
            _mutexRecording.Set();
            _cameraGuid = Guid.Empty;
            SetCameraState(CameraState.Connecting);

            CameraActivationResponse response = await _client.RegisterCameraFeedAsync(true, null);
            if (response.Success)
            {
                _cameraGuid = response.UnitId;
                SetCameraState(CameraState.Recording);
            }
            else
            {
                _mutexRecording.Reset();
                IsRecording = false;
                SetCameraState(CameraState.Opened);
            }

            return response;
        }

        public void StopCameraCapture()
        {
            lock (_framesQueue)
            {
                _captureTimer?.Dispose();
                _captureTimer = null;
                _statsTimer?.Dispose();
                _statsTimer = null;
                _isCapturing = false;
            }
            CurrentFrame = null;
            StopRecording();
            SetCameraState(CameraState.Closed);
        }

        public void StopRecording()
        {
            _mutexRecording.Reset();
            IsRecording = false;
            lock (_framesQueue)
            {
                _framesQueue.Clear();
            }

            if (State == CameraState.Recording || State == CameraState.Connecting)
                SetCameraState(CameraState.Opened);
            // Cleared before the request goes out; the answer is only traced.
            _cameraGuid = Guid.Empty;
            _client?
                .RegisterCameraFeedAsync(false, null)
                .OnException(exception => Xamarin.Forms.Application.Current.Trace("Error when unregistering camera feed", exception))
                .FireAndForget();
        }

        /// <summary>
        /// The phone has one camera: it opens again.
        /// </summary>
        public Task SwitchCameraAsync()
        {
            StopCameraCapture();
            return StartCameraCaptureAsync();
        }

        public Guid GetCameraId() => _cameraGuid;

        public void SetRenderedSize(string size)
        {
        }

        public void Dispose()
        {
            if (_isDisposed)
                return;
            StopCameraCapture();
            if (_client != null)
            {
                _client.Connected -= OnClientConnected;
                _client.Disconnected -= OnClientDisconnected;
            }
            _persistentSettingsService.SettingsUpdated -= OnSettingsUpdatedAsync;
            if (_connectivityService != null)
                _connectivityService.ConnectivityModified -= OnConnectivityModified;
            MessagingCenter.Unsubscribe<Xamarin.Forms.Application>(this, "OnSleep");
            MessagingCenter.Unsubscribe<Xamarin.Forms.Application>(this, "OnResume");
            _isDisposed = true;
            // Lets the sending thread see the end.
            _mutexRecording.Set();
        }

        /// <summary>
        /// The picture as the camera delivers it: scaled to the capture resolution, as JPEG.
        /// </summary>
        private static byte[] Picture(string file, Resolution resolution)
        {
            using var picture = SKBitmap.Decode(file);
            if (picture == null)
                return null;
            using var frame = picture.Resize(new SKImageInfo(resolution.Width, resolution.Height), SKFilterQuality.Medium);
            using var image = SKImage.FromBitmap(frame);
            using var data = image.Encode(SKEncodedImageFormat.Jpeg, 80);
            return data.ToArray();
        }

        /// <summary>
        /// A frame of the camera: the preview shows it, and while recording it is queued for the
        /// server.
        /// </summary>
        private void OnCapture()
        {
            byte[] frame = _picture;
            if (frame == null || !_isCapturing)
                return;
            Interlocked.Increment(ref _fps);
            if (CurrentFrame != frame)
                Device.BeginInvokeOnMainThread(() => CurrentFrame = frame);
            FrameReceived?.Invoke(this, new FrameEventArgs(frame, DateTime.UtcNow));
            if (!IsRecording)
                return;
            lock (_framesQueue)
            {
                _totalMBits += frame.Length * 8 / 1000000.0;
                if (_framesQueue.Count > MaxQueueSize)
                    _framesQueue.Dequeue();
                _framesQueue.Enqueue(frame);
            }
        }

        private void OnStatsTimer()
        {
            VideoStats.FrameRate = Interlocked.Exchange(ref _fps, 0);
            lock (_framesQueue)
            {
                VideoStats.BitRate = Math.Round(_totalMBits, 3);
                _totalMBits = 0.0;
            }
        }

        /// <summary>
        /// Sends at most one frame per 1000 / frame rate ms while recording.
        /// </summary>
        private void OnThreadSend()
        {
            while (!_isDisposed)
            {
                _mutexRecording.WaitOne();
                byte[] frame = null;
                lock (_framesQueue)
                {
                    if (_framesQueue.Count > 0)
                        frame = _framesQueue.Dequeue();
                }
                // Not awaited: until the client's push stream is open, a frame is refused.
                if (frame != null && _client != null && _cameraGuid != Guid.Empty)
                    _client.UpdateCameraImageAsync(frame).OnException(_ => { }).FireAndForget();
                Thread.Sleep(1000 / Math.Max(_frameRate, 1));
            }
        }

        private void SetCameraState(CameraState state)
        {
            if (state != State)
            {
                CameraState previousState = State;
                State = state;
                StateChanged?.Invoke(this, new CameraStateEventArgs(state, previousState));
            }
        }

        private void OnClientConnected(object sender, ConnectedEventArgs e)
        {
            if (ResumeCaptureOnWake)
                StartCameraCaptureAsync();
        }

        private void OnClientDisconnected(object sender, DisconnectedEventArgs e) => StopCameraCapture();

        private async void OnSettingsUpdatedAsync(object sender, SettingsUpdatedEventArgs e)
        {
            if (e.Update.Key == ResolutionKey && _isCapturing)
            {
                // The camera opens again at the new resolution.
                StopCameraCapture();
                await StartCameraCaptureAsync().OnException(exception => Xamarin.Forms.Application.Current.Trace("Error applying new resolution", exception));
            }
            else if (e.Update.Key == FrameRateKey)
            {
                _frameRate = (int)e.Update.Value;
                _captureTimer?.Change(0, 1000 / Math.Max(_frameRate, 1));
            }
        }

        private void OnSleep(Xamarin.Forms.Application app)
        {
            if (SuspendCaptureOnSleep && State != CameraState.Closed)
                StopCameraCapture();
        }

        private void OnResume(Xamarin.Forms.Application app)
        {
            if (ResumeCaptureOnWake)
                StartCameraCaptureAsync();
        }

        /// <summary>
        /// Streaming stops on a cellular network unless cellular data is allowed.
        /// </summary>
        private void OnConnectivityModified(object sender, ConnectivityModifiedEventArgs e)
        {
            if (IsRecording && !_persistentSettingsService.AllowCellularData && _connectivityService.IsCellular)
                StopRecording();
        }
    }
}
