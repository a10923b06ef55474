/*
 * Streams the device camera to a workspace client as JPEG frames. Starting capture picks a front
 * or back camera and opens it through CameraManager on a HandlerThread. StateCallback then builds
 * a repeating preview request whose only target is a JPEG ImageReader, and
 * OnJpegImageAvailableListener throttles, rotates and re-encodes each image before handing it to
 * Enqueue. While recording, a background send thread drains the frame queue to the client at
 * FrameRate. Device, session, request builder, handler and reader are static and guarded by
 * _lockCameraState. Initialize must supply the client before frames are processed or
 * StartRecordingAsync runs, and StartCameraCaptureAsync must precede recording.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Hardware.Camera2;
using Android.Hardware.Camera2.Params;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Lantedor.Mobile.Client.Model;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Media.Gateway.Client.Args;
using Lantedor.Media.Gateway.Client.Common;
using Lantedor.Sdk.Rest.Client.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Java.Util.Concurrent;
using Signal = Android.OS.Handler;

namespace Lantedor.SecurityCenterMobile.Android.Services
{
	/// <summary>
	/// Service used to access the device's camera.
	/// </summary>
	public sealed class CameraService : Bindable, ICameraService
	{
		#region Constants
		/// <summary>
		/// Camera2 enum values cast to int so they can be compared with the boxed values read from
		/// characteristics and passed to capture request setters.
		/// </summary>
		private const int CONTROL_MODE_AUTO = (int)ControlMode.Auto;
		private const int FLASH_MODE_OFF = (int)FlashMode.Off;
		private const int FLASH_MODE_TORCH = (int)FlashMode.Torch;
		private const int LENS_FACING_FRONT = (int)LensFacing.Front;
		private const int LENS_FACING_BACK = (int)LensFacing.Back;
		private const string WakeLockTag = nameof(CameraService) + "Lock";
		/// <summary>
		/// Count above which Enqueue drops the oldest queued frame; also the initial capacity of
		/// _framesQueue.
		/// </summary>
		private const int MaxQueueSize = 5;
		#endregion

		#region Fields
		/// <summary>
		/// Megabits of JPEG frames enqueued since the last bit-rate tick; Enqueue adds to it and
		/// OnBitRateTimerElapsed publishes and resets it once per second.
		/// </summary>
		private double _totalMBits;
		private readonly System.Timers.Timer _bitRateTimer = new System.Timers.Timer(1000.0);

		/// <summary>
		/// Maps display rotation constants to degrees for ApplyJpegOrientation; filled once by the
		/// static constructor.
		/// </summary>
		private static readonly SparseIntArray SensorOrientations = new SparseIntArray();

		private IWorkspaceSecurityCenterClient _client;
		private readonly IConnectivityService _connectivityService;
		private readonly IPersistentSettingsService _persistentSettingsService;
		private readonly CameraManager _cameraManager;
		private readonly PowerManager _powerManager;
		private readonly IWindowManager _windowManager;
		private PowerManager.WakeLock _wakeLock;
		/// <summary>
		/// Id of the camera chosen by InitializeCamera. It is static, so the torch callback and the
		/// image listener read the same value. StopCameraCapture sets it to null.
		/// </summary>
		private static string _cameraId;
		/// <summary>
		/// Unit id returned by the client when the feed is registered; Guid.Empty means no feed is
		/// registered.
		/// </summary>
		private Guid _cameraGuid;
		private static CameraDevice _cameraDevice;
		/// <summary>
		/// Clockwise rotation in degrees last computed by ApplyJpegOrientation and applied to each
		/// decoded bitmap.
		/// </summary>
		private int _bitmapRotation;
		private CameraCharacteristics _cameraCharacteristics;
		private static CameraCaptureSession _captureSession;
		private static CaptureRequest.Builder _previewRequestBuilder;
		private static CameraCaptureSession.CaptureCallback _preCaptureCallback;
		private readonly CameraDevice.StateCallback _stateCallback;
		private readonly TorchCallback _torchCallback;
		private HandlerThread _backgroundThread;
		/// <summary>
		/// Handler on the CameraBackground thread; the camera, session, torch and image reader
		/// callbacks are posted to it.
		/// </summary>
		private static Signal _backgroundHandler;
		private static ImageReader _jpegImageReader;
		private readonly OnJpegImageAvailableListener _onJpegImageAvailableListener = new OnJpegImageAvailableListener();
		/// <summary>
		/// Signaled while recording. The send thread blocks on it, so Reset in StopRecording pauses
		/// sending without ending the thread.
		/// </summary>
		private readonly ManualResetEvent _mutexRecording = new ManualResetEvent(false);
		/// <summary>
		/// One permit, held from OpenCamera until StateCallback reports opened, disconnected or
		/// error, so a second open waits up to 2.5 seconds for the first to be answered.
		/// </summary>
		private static readonly Java.Util.Concurrent.Semaphore _mutexCameraLock = new Java.Util.Concurrent.Semaphore(1);
		/// <summary>
		/// Guards the static camera fields shared between the calling thread and the background
		/// handler callbacks.
		/// </summary>
		private static readonly object _lockCameraState = new object();
		/// <summary>
		/// True once InitializeCamera has selected a camera; StopCameraCapture clears it so the
		/// next start selects again.
		/// </summary>
		private bool _isCameraReady;
		private bool _isFrontCamera;
		private Thread _threadSend;
		/// <summary>
		/// Frames waiting to be sent, filled by Enqueue on the image thread and drained by
		/// OnThreadSend; both sides lock the queue itself.
		/// </summary>
		private readonly Queue<byte[]> _framesQueue = new Queue<byte[]>(MaxQueueSize);
		private bool _isDisposed;
		/// <summary>
		/// Forces a garbage collection every 15 seconds; started by StartCameraCaptureAsync and
		/// stopped by StopRecording.
		/// </summary>
		private readonly System.Timers.Timer _gcTimer;
		private byte[] _currentFrame;
		#endregion

		#region Public properties
		/// <summary>
		/// Gets and sets whether the capture should be suspended when the device goes to sleep.
		/// </summary>
		public bool SuspendCaptureOnSleep { get; set; } = true;

		/// <summary>
		/// Gets the framerate of the live stream.
		/// </summary>
		internal static int FrameRate { get; private set; }

		/// <inheritdoc/>
		public byte[] CurrentFrame
		{
			get => _currentFrame;
			private set => SetProperty(ref _currentFrame, value);
		}

		/// <inheritdoc/>
		public bool IsFlashlight { get; private set; }

		/// <inheritdoc/>
		public bool IsRecording { get; private set; }

		/// <inheritdoc/>
		public CameraState State { get; private set; }

		/// <inheritdoc/>
		public bool ResumeCaptureOnWake { get; set; }

		/// <inheritdoc/>
		public IEnumerable<Resolution> SupportedResolutions { get; private set; }

		/// <inheritdoc/>
		public VideoStats VideoStats { get; }

		/// <summary>
		/// Gets whether torch mode is supported on this device.
		/// </summary>
		public bool SupportsFlashlight
		{
			get
			{
				bool supportsFlashlight = false;

				// Stays false until InitializeCamera has stored the characteristics of a selected
				// camera.
				if (_cameraCharacteristics != null)
				{
					supportsFlashlight = (bool)_cameraCharacteristics.Get(CameraCharacteristics.FlashInfoAvailable);
				}

				return supportsFlashlight;
			}
		}

		/// <summary>
		/// Gets whether switching cameras is supported by the current device.
		/// </summary>
		public bool SupportsSwitchCameras
		{
			get
			{
				// Only the presence of a front lens is checked; any camera reporting
				// LensFacing.Front makes this true.
				if (_cameraManager != null &&
					_cameraManager.GetCameraIdList().Any(cameraId => (int)_cameraManager.GetCameraCharacteristics(cameraId)?.Get(CameraCharacteristics.LensFacing) == LENS_FACING_FRONT))
				{
					return true;
				}

				return false;
			}
		}
		#endregion

		#region Events
		/// <inheritdoc/>
		public event EventHandler FlashlightChanged;

		/// <inheritdoc/>
		public event EventHandler<FrameEventArgs> FrameReceived;

		/// <inheritdoc/>
		public event EventHandler<CameraStateEventArgs> StateChanged;

		/// <summary>
		/// Raised when a H264 segment has been received from a gateway.
		/// </summary>
		public event EventHandler<ReceiveSegmentH264Args> H264SegmentReceived;

		/// <summary>
		/// Raised when a raw H264 segment has been received from a gateway.
		/// </summary>
		public event EventHandler<ReceiveRawH264Args> RawH264Received;
		#endregion

		#region Constructors
		/// <summary>
		/// Builds the rotation-to-degrees table used by ApplyJpegOrientation.
		/// </summary>
		static CameraService()
		{
			SensorOrientations.Append((int)SurfaceOrientation.Rotation0, 0);
			SensorOrientations.Append((int)SurfaceOrientation.Rotation90, 90);
			SensorOrientations.Append((int)SurfaceOrientation.Rotation180, 180);
			SensorOrientations.Append((int)SurfaceOrientation.Rotation270, 270);
		}

		/// <summary>
		/// Creates a new instance of <see cref="CameraService"/>.
		/// </summary>
		public CameraService(
			IConnectivityService connectivityService,
			IPersistentSettingsService persistentSettingsService)
		{
			try
			{
				Context context = global::Android.App.Application.Context;

				_connectivityService = connectivityService;
				_persistentSettingsService = persistentSettingsService;
				// FrameRate is static, so this value and later settings updates are shared with
				// the image listener and the send thread.
				FrameRate = _persistentSettingsService.LiveStreamFrameRate;

				_cameraManager = context.GetSystemService(Context.CameraService) as CameraManager;
				_powerManager = context.GetSystemService(Context.PowerService) as PowerManager;
				_windowManager = context.GetSystemService(Context.WindowService).JavaCast<IWindowManager>();

				VideoStats = new VideoStats();
				// The bit-rate timer runs for the whole life of the service, independent of
				// capture.
				_bitRateTimer.Start();
				_bitRateTimer.Elapsed += OnBitRateTimerElapsed;

				// The background handler must exist before the torch callback below is registered
				// with it.
				StartBackgroundThread();

				_preCaptureCallback = new PreCameraCaptureCallback(this);
				_stateCallback = new StateCallback(this);
				_torchCallback = new TorchCallback(this);
				_cameraManager.RegisterTorchCallback(_torchCallback, _backgroundHandler);
				// Created but not started here; StartCameraCaptureAsync starts it.
				_gcTimer = new System.Timers.Timer(15000.0);
				_gcTimer.Elapsed += OnGcTimerCallback;

				_persistentSettingsService.SettingsUpdated += OnSettingsUpdatedAsync;
				_connectivityService.ConnectivityModified += OnConnectivityModified;

				// Application sleep and resume messages published through MessagingCenter drive
				// OnSleep and OnResume.
				MessagingCenter.Subscribe<global::Xamarin.Forms.Application>(this, "OnSleep", OnSleep);
				MessagingCenter.Subscribe<global::Xamarin.Forms.Application>(this, "OnResume", OnResume);
			}
			catch (Exception e)
			{
				// Any exception is only traced, so the service is still returned, with the fields
				// after the failing step left unset.
				Xamarin.Forms.Application.Current.Trace("Unable to retrieve Android's camera manager", e);
			}
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Initializes this service with the required workspace client.
		/// </summary>
		public void Initialize(IWorkspaceSecurityCenterClient client)
		{
			// Once a camera has been selected the call is ignored and the earlier client is kept.
			if (_isCameraReady)
			{
				return;
			}

			_client = client;
			// Until this runs the JPEG listener has no service and drops every image.
			_onJpegImageAvailableListener.Initialize(this);

			// A client connect restarts capture when ResumeCaptureOnWake is set; a disconnect
			// stops capture.
			_client.Connected += OnClientConnected;
			_client.Disconnected += OnClientDisconnected;
		}

		/// <inheritdoc/>
		public Task ToggleFlashlightAsync()
		{
			bool enableFlashlight = !IsFlashlight;

			if (_cameraId != null)
			{
				try
				{
					// The torch changes only when a session is configured and the camera reports a
					// flash unit; otherwise nothing changes and the task still completes.
					if (_captureSession != null && _cameraCharacteristics != null && _previewRequestBuilder != null && SupportsFlashlight)
					{
						if (enableFlashlight)
						{
							_previewRequestBuilder?.Set(CaptureRequest.FlashMode, FLASH_MODE_TORCH);
						}
						else
						{
							_previewRequestBuilder?.Set(CaptureRequest.FlashMode, FLASH_MODE_OFF);
						}

						// The repeating request is replaced so the new flash mode takes effect;
						// IsFlashlight is updated only after the call succeeds.
						_captureSession.SetRepeatingRequest(_previewRequestBuilder.Build(), _preCaptureCallback, _backgroundHandler);
						SetFlashlightState(enableFlashlight);
					}
				}
				catch (Exception e)
				{
					Xamarin.Forms.Application.Current.Trace("Error occured while setting the torch mode.", e);
				}
			}

			return Task.CompletedTask;
		}

		/// <inheritdoc/>
		public Task<bool> StartCameraCaptureAsync()
		{
			bool success = false;

			// On first start, or after StopCameraCapture, a camera is selected again, front or
			// back according to _isFrontCamera.
			if (!_isCameraReady)
			{
				InitializeCamera(_isFrontCamera);
			}

			_onJpegImageAvailableListener.VideoStatsTimer.Start();

			bool cameraOpened = false;

			try
			{
				// A timeout throws into the general catch below, which only traces, so the method
				// returns false.
				if (!_mutexCameraLock.TryAcquire(2500, TimeUnit.Milliseconds))
				{
					throw new Java.Lang.RuntimeException("Time out waiting to lock camera opening.");
				}

				string cameraId;
				Signal backgroundHandler;
				// The static id and handler are read together under the lock that InitializeCamera
				// and StartBackgroundThread use when writing them.
				lock (_lockCameraState)
				{
					cameraId = _cameraId;
					backgroundHandler = _backgroundHandler;
				}

				// OpenCamera returns before the device is open; StateCallback.OnOpened later
				// builds the session and releases the permit.
				_cameraManager.OpenCamera(cameraId, _stateCallback, backgroundHandler);
				cameraOpened = true;

				// A new send thread is created on each start; it waits on _mutexRecording, so
				// nothing is sent until recording begins.
				_threadSend = new Thread(OnThreadSend);
				_threadSend.IsBackground = true;
				_threadSend.Start();
				_gcTimer.Start();

				// Started means the open was requested; Recording is set only by
				// StartRecordingAsync or the session callback.
				SetCameraState(CameraState.Started);
				success = true;
			}
			catch (CameraAccessException ex)
			{
				Xamarin.Forms.Application.Current.Trace("Cannot access camera #" + _cameraId, ex);
			}
			catch (Java.Lang.InterruptedException ex)
			{
				Xamarin.Forms.Application.Current.Trace("Interrupted while trying to lock camera #" + _cameraId, ex);
			}
			catch (Java.Lang.SecurityException ex)
			{
				Xamarin.Forms.Application.Current.Trace("The application doesn't have the camera permission", ex);
			}
			catch (Exception ex)
			{
				Xamarin.Forms.Application.Current.Trace("Error occured while opening camera #" + _cameraId, ex);
			}
			finally
			{
				// If OpenCamera never returned, no StateCallback will release the permit, so it is
				// released here; after a successful call the callback owns the release.
				if (cameraOpened == false)
				{
					_mutexCameraLock.Release();
				}
			}

			return Task.FromResult(success);
		}

		/// <inheritdoc/>
		public async Task<CameraActivationResponse> StartRecordingAsync()
		{
			CameraActivationResponse response = CameraActivationResponse.FromError("Unknown");

			// The flag and event are set before registration, so Enqueue queues frames and the
			// send thread runs while the client call is pending.
			IsRecording = true;
			_mutexRecording.Set();
			_cameraGuid = Guid.Empty;

			SetCameraState(CameraState.Starting);

			// Needs Initialize to have set _client.
			response = await _client.RegisterCameraFeedAsync(true);

			if (response.Success)
			{
				_cameraGuid = response.UnitId;
			}
			else
			{
				SetCameraState(CameraState.Started);
				IsRecording = false;
			}

			// Only a non-empty unit id leads to the wake lock and the Recording state.
			if (_cameraGuid != Guid.Empty)
			{
				response = CameraActivationResponse.FromSuccess(_cameraGuid);

				// One full wake lock is kept for the whole recording; StopRecording releases it
				// and clears the field.
				if (_wakeLock is null)
				{
					try
					{
						_wakeLock = _powerManager?.NewWakeLock(WakeLockFlags.Full, WakeLockTag);
						if (_wakeLock != null)
						{
							_wakeLock.Acquire();
						}
						else
						{
							Xamarin.Forms.Application.Current.Trace("Error", "Unable to acquire a wake lock for the device", string.Empty);
						}
					}
					catch (Exception ex)
					{
						Xamarin.Forms.Application.Current.Trace("Error occured while acquiring a wake lock for the device", ex);
					}
				}

				SetCameraState(CameraState.Recording);
			}

			return response;
		}

		/// <inheritdoc/>
		public void StopCameraCapture()
		{
			try
			{
				// Recording is stopped first, which sets Started and unregisters the feed, and
				// only then is the device closed and the state set to Stopped.
				_onJpegImageAvailableListener.VideoStatsTimer.Stop();
				CurrentFrame = null;
				_isCameraReady = false;
				StopRecording();

				if (_threadSend != null)
				{
					// The send thread is ended here; the next start creates a new one.
					_threadSend.Abort();
					_threadSend = null;
				}

				if (_cameraDevice != null)
				{
					_cameraDevice.Close();
					_cameraDevice.Dispose();
					_cameraDevice = null;
				}

				SetCameraState(CameraState.Stopped);
				// Clearing the id makes the torch callback ignore events, and with _isCameraReady
				// false the next start runs InitializeCamera.
				_cameraId = null;
			}
			catch (Exception ex)
			{
				Xamarin.Forms.Application.Current.Trace("Error occured while stopping the camera device.", ex);
			}
		}

		/// <inheritdoc/>
		public void StopRecording()
		{
			// Reset comes first so the send thread blocks on its next pass before the queue is
			// cleared.
			_mutexRecording.Reset();
			IsRecording = false;
			_gcTimer.Stop();
			lock (_framesQueue)
			{
				_framesQueue.Clear();
			}

			if (_wakeLock != null)
			{
				try
				{
					_wakeLock.Release();
				}
				catch (Exception ex)
				{
					Xamarin.Forms.Application.Current.Trace("Warning", "Error occured while releasing the wake lock of the device", ex.Message);
				}

				_wakeLock = null;
			}

			// Back to Started: the camera stays open and images still arrive, but Enqueue ignores
			// them because IsRecording is false.
			SetCameraState(CameraState.Started);
			// Runs on the UI thread, undoing the keep-screen-on that Enqueue sets for each frame.
			Device.BeginInvokeOnMainThread(() => DeviceDisplay.KeepScreenOn = false);
			// Clears the unit id and unregisters without waiting for the client.
			UnregisterCameraAsync();
		}

		/// <inheritdoc/>
		public Task SwitchCameraAsync()
		{
			StopCameraCapture();
			// The flip happens after the stop, and since the stop cleared _isCameraReady, the
			// restart selects a camera with the new facing.
			_isFrontCamera = !_isFrontCamera;
			return StartCameraCaptureAsync();
		}

		/// <inheritdoc/>
		public Guid GetCameraId() => _cameraGuid;

		/// <inheritdoc/>
		public void SetRenderedSize(string size)
		{
		}
		#endregion

		#region Camera
		/// <summary>
		/// Takes the first camera whose lens faces front or back. With frontCamera false both
		/// facings qualify, so the first listed one is used; with true only a front lens matches.
		/// </summary>
		private void InitializeCamera(bool frontCamera = false)
		{
			Xamarin.Forms.Application.Current.Trace(
				"Information",
				$"Initializing {nameof(CameraService)}...",
				string.Empty,
				this);

			_isCameraReady = false;
			_isFrontCamera = frontCamera;
			try
			{
				string[] cameraIds = _cameraManager.GetCameraIdList();

				foreach (string cameraId in cameraIds)
				{
					CameraCharacteristics characteristics = _cameraManager.GetCameraCharacteristics(cameraId);

					int lensFacingNumber = (int)characteristics.Get(CameraCharacteristics.LensFacing);
					if (lensFacingNumber != LENS_FACING_FRONT && lensFacingNumber != LENS_FACING_BACK)
					{
						continue;
					}

					bool isFrontCamera = lensFacingNumber == LENS_FACING_FRONT;
					if (frontCamera && !isFrontCamera)
					{
						continue;
					}

					StreamConfigurationMap map = (StreamConfigurationMap)characteristics.Get(CameraCharacteristics.ScalerStreamConfigurationMap);
					// Supported resolutions come from the JPEG output sizes of the chosen camera;
					// VideoStats reports the resolution from settings.
					SupportedResolutions = map.GetOutputSizes((int)ImageFormatType.Jpeg).Select(size => new Resolution(size.Width, size.Height));

					VideoStats.Format = "MJpeg";
					VideoStats.Resolution = new Resolution(_persistentSettingsService.LiveStreamResolution.Width, _persistentSettingsService.LiveStreamResolution.Height);

					lock (_lockCameraState)
					{
						// The reader is created once with the settings resolution and reused
						// across camera switches; OnSettingsUpdatedAsync sets it to null to force
						// a new one.
						if (_jpegImageReader == null)
						{
							_jpegImageReader = ImageReader.NewInstance(_persistentSettingsService.LiveStreamResolution.Width, _persistentSettingsService.LiveStreamResolution.Height, ImageFormatType.Jpeg, 2);
							_jpegImageReader.SetOnImageAvailableListener(_onJpegImageAvailableListener, _backgroundHandler);
						}

						_cameraCharacteristics = characteristics;
						_cameraId = cameraId;
						_isCameraReady = true;
						// Selection stops at the first matching camera, with id, characteristics
						// and ready flag written together under the lock.
						break;
					}
				}
			}
			catch (CameraAccessException ex)
			{
				// On failure _isCameraReady stays false, so the next start tries the selection
				// again.
				Xamarin.Forms.Application.Current.Trace("Cannot access camera #" + _cameraId, ex);
			}
			catch (Exception ex)
			{
				Xamarin.Forms.Application.Current.Trace($"Error while initializing {nameof(CameraService)}", ex);
			}
		}

		/// <summary>
		/// Combines display and sensor rotation into a JPEG orientation. Example: back camera with
		/// sensor 90 and display at Rotation90 gives (90 - 90 + 360) % 360 = 0; a front camera with
		/// sensor 270 at Rotation90 gives (270 + 90 + 360) % 360 = 0.
		/// </summary>
		private void ApplyJpegOrientation()
		{
			if (_cameraCharacteristics != null && _previewRequestBuilder != null)
			{
				try
				{
					SurfaceOrientation surfaceOrientation = _windowManager.DefaultDisplay.Rotation;
					int deviceOrientation = SensorOrientations.Get((int)surfaceOrientation);
					// Non-front lenses use the negated display rotation, front lenses the positive
					// one.
					if ((int)_cameraCharacteristics.Get(CameraCharacteristics.LensFacing) != LENS_FACING_FRONT)
					{
						deviceOrientation = -deviceOrientation;
					}

					int sensorOrientation = (int)_cameraCharacteristics.Get(CameraCharacteristics.SensorOrientation);
					// Adding 360 keeps the sum non-negative before the modulo, so the result is
					// always in 0 to 359.
					int correctedRotation = (sensorOrientation + deviceOrientation + 360) % 360;

					if (_bitmapRotation != correctedRotation)
					{
						Xamarin.Forms.Application.Current.Trace("Debug", "Camera service rotation changed", $"from {_bitmapRotation}, to {correctedRotation}");
						_bitmapRotation = correctedRotation;
					}

					// The listener calls this for each decoded frame, so the repeating request is
					// stopped and restarted whenever a new orientation is applied.
					_previewRequestBuilder.Set(CaptureRequest.JpegOrientation, correctedRotation);

					try
					{
						if (_captureSession != null)
						{
							_captureSession.StopRepeating();
							_captureSession.SetRepeatingRequest(_previewRequestBuilder.Build(), _preCaptureCallback, _backgroundHandler);
						}
					}
					catch (Java.Lang.IllegalStateException ex)
					{
						// An IllegalStateException is traced only as information when the session
						// is closed during the call.
						Xamarin.Forms.Application.Current.Trace("Information", "device camera capture stop fails with illegal state, can happen if you close camera while capturing", ex.Message);
					}
				}
				catch (Exception ex)
				{
					Xamarin.Forms.Application.Current.Trace("Unable to apply JPEG orientation on the camera", ex);
				}
			}
		}

		/// <summary>
		/// Frames outside recording are dropped; each recorded frame is re-encoded at JPEG quality
		/// 100 and also published as CurrentFrame.
		/// </summary>
		private void Enqueue(Bitmap bitmap)
		{
			if (IsRecording)
			{
				if (bitmap != null)
				{
					byte[] frame;

					using (MemoryStream memoryStream = new MemoryStream())
					{
						bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, memoryStream);
						frame = memoryStream.ToArray();
					}

					CurrentFrame = frame;
					// Example: a 50,000-byte frame adds 50,000 × 8 / 1,000,000 = 0.4 megabits.
					_totalMBits += (CurrentFrame.Length * 8 / 1000000.0);

					lock (_framesQueue)
					{
						// Once the count exceeds MaxQueueSize the oldest frame is dropped before
						// the new one is added, so a slow sender loses old frames instead of the
						// queue growing.
						if (_framesQueue.Count > MaxQueueSize)
						{
							_framesQueue.Dequeue();
						}

						_framesQueue.Enqueue(frame);
					}

					Device.BeginInvokeOnMainThread(() => DeviceDisplay.KeepScreenOn = true);
				}
			}
		}
		#endregion

		#region Preview
		/// <summary>
		/// Looper-backed thread; its handler is passed to OpenCamera, the image reader, the torch
		/// callback and capture requests.
		/// </summary>
		private void StartBackgroundThread()
		{
			_backgroundThread = new HandlerThread("CameraBackground");
			_backgroundThread.Start();

			lock (_lockCameraState)
			{
				_backgroundHandler = new Signal(_backgroundThread.Looper);
			}
		}

		private void StopBackgroundThread()
		{
			if (_backgroundThread != null)
			{
				// QuitSafely lets messages already due run before the looper stops, and Join waits
				// for the thread to end.
				_backgroundThread.QuitSafely();

				try
				{
					_backgroundThread.Join();
					_backgroundThread = null;

					lock (_lockCameraState)
					{
						_backgroundHandler = null;
					}
				}
				catch (Java.Lang.InterruptedException ex)
				{
					// If the join is interrupted, the thread and handler fields are kept.
					Xamarin.Forms.Application.Current.Trace("Error occured while stopping background thread", ex);
				}
			}
		}
		#endregion

		#region State changes
		private void SetCameraState(CameraState state)
		{
			// Setting the same state raises nothing; the event carries both the new and the
			// previous state.
			if (state != State)
			{
				CameraState previouState = State;
				State = state;
				StateChanged?.Invoke(this, new CameraStateEventArgs(state, previouState));
			}
		}

		private void SetFlashlightState(bool state)
		{
			if (state != IsFlashlight)
			{
				IsFlashlight = state;
				FlashlightChanged?.Invoke(this, EventArgs.Empty);
			}
		}
		#endregion

		#region Event handlers
		private void OnGcTimerCallback(object sender, ElapsedEventArgs e) => GC.Collect();

		/// <summary>
		/// Blocks while not recording, sends at most one queued frame per pass, then sleeps 1000 /
		/// FrameRate ms in integer division, e.g. 66 ms at 15 fps.
		/// </summary>
		private void OnThreadSend()
		{
			while (!_isDisposed)
			{
				_mutexRecording.WaitOne();

				lock (_framesQueue)
				{
					if (_framesQueue.Count > 0)
					{
						byte[] frame = _framesQueue.Dequeue();
						_client?.UpdateCameraImageAsync(frame);
					}
				}

				// The sleep is outside the queue lock so Enqueue is not held up.
				Thread.Sleep(1000 / FrameRate);
			}
		}

		private void OnBitRateTimerElapsed(object sender, ElapsedEventArgs e)
		{
			// The timer fires every second, so the total is megabits per second, rounded to three
			// decimals, e.g. 1.23456 becomes 1.235.
			VideoStats.BitRate = Math.Round(_totalMBits, 3);
			_totalMBits = 0.0;
		}

		private void OnClientConnected(object sender, ConnectedEventArgs e)
		{
			if (ResumeCaptureOnWake)
			{
				// The task is not awaited; failures are only traced inside
				// StartCameraCaptureAsync.
				StartCameraCaptureAsync();
			}
		}

		private void OnClientDisconnected(object sender, DisconnectedEventArgs e)
		{
			StopCameraCapture();
		}

		private async void OnSettingsUpdatedAsync(object sender, Lantedor.Mobile.Windows.Controls.Helpers.SettingsUpdatedEventArgs e)
		{
			// Keys are compared as literal strings. The first clears the reader so the restart's
			// InitializeCamera builds a new one from current settings; the second sets FrameRate
			// from the value cast to int.
			if (e.Update.Key == "{C5A4BC07-1DE2-4487-84A8-33D40E0F9A12}")
			{
				StopCameraCapture();
				_jpegImageReader = null;
				await StartCameraCaptureAsync().OnException(exception => Xamarin.Forms.Application.Current.Trace("Error applying new resolution", exception));
			}
			else if (e.Update.Key == "{4FA60F9F-BCF4-4E7A-89B2-914CFCAE8FC6}")
			{
				FrameRate = (int)e.Update.Value;
			}

			// Checked independently of the two branches above.
			if (e.Update.Key == "61F3E6EB-E569-4956-B8A1-A2FE08C416D2")
			{
				UpdateRecordingAvailability();
			}
		}

		private void OnResume(Xamarin.Forms.Application app)
		{
			if (ResumeCaptureOnWake)
			{
				StartCameraCaptureAsync();
			}
		}

		private void OnSleep(Xamarin.Forms.Application app)
		{
			// Only a capture that is not already stopped is stopped.
			if (SuspendCaptureOnSleep && State != CameraState.Stopped)
			{
				StopCameraCapture();
			}
		}

		/// <summary>
		/// A connectivity change may end recording through UpdateRecordingAvailability.
		/// </summary>
		private void OnConnectivityModified(object sender, ConnectivityModifiedEventArgs e) => UpdateRecordingAvailability();
		#endregion

		#region Helpers
		private void UnregisterCameraAsync()
		{
			_cameraGuid = Guid.Empty;
			// Unregistration is not awaited; errors are traced.
			_client?
				.RegisterCameraFeedAsync(false)
				.OnException(exception => Xamarin.Forms.Application.Current.Trace("Error when unregistering camera feed", exception))
				.FireAndForget();
		}

		private void UpdateRecordingAvailability()
		{
			// Recording stops only on a cellular connection when cellular data is not allowed; the
			// camera itself stays open.
			if (IsRecording && (_persistentSettingsService.AllowCellularData == false && _connectivityService.IsCellular))
			{
				StopRecording();
			}
		}
		#endregion

		#region Disposable
		/// <summary>
		/// The same teardown runs from Dispose and the finalizer; _isDisposed makes it run once. It
		/// also disposes the injected connectivity service and the system service wrappers.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (!_isDisposed)
			{
				StopRecording();
				StopBackgroundThread();
				StopCameraCapture();

				if (_client != null)
				{
					_client.Connected -= OnClientConnected;
					_client.Disconnected -= OnClientDisconnected;
				}

				// The torch callback is unregistered before the camera manager is disposed.
				_cameraManager?.UnregisterTorchCallback(_torchCallback);
				_cameraManager?.Dispose();
				_powerManager?.Dispose();
				_windowManager?.Dispose();
				_preCaptureCallback?.Dispose();
				_stateCallback.Dispose();
				_torchCallback?.Dispose();

				_gcTimer.Elapsed -= OnGcTimerCallback;
				_gcTimer.Dispose();

				_bitRateTimer.Elapsed -= OnBitRateTimerElapsed;
				_persistentSettingsService.SettingsUpdated -= OnSettingsUpdatedAsync;
				_connectivityService.ConnectivityModified -= OnConnectivityModified;
				_connectivityService.Dispose();

				_isDisposed = true;
			}
		}

		/// <inheritdoc/>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <inheritdoc/>	
		~CameraService() => Dispose(false);
		#endregion

		#region Callback classes
		/// <summary>
		/// Session state callback: when the session is configured it starts the repeating request
		/// and publishes the session.
		/// </summary>
		private sealed class CameraPreviewCaptureCallback : CameraCaptureSession.StateCallback
		{
			private readonly CameraService _service;

			public CameraPreviewCaptureCallback(CameraService service)
			{
				_service = service;
			}

			public override void OnConfigured(CameraCaptureSession cameraCaptureSession)
			{
				lock (_lockCameraState)
				{
					// If the device was cleared before configuration finished, the new session is
					// ignored.
					if (_cameraDevice == null)
					{
						return;
					}

					try
					{
						// The repeating request uses the builder from OnOpened, so frames go to
						// the JPEG reader.
						cameraCaptureSession.SetRepeatingRequest(_previewRequestBuilder.Build(), _preCaptureCallback, _backgroundHandler);

						// Restores the Recording state if recording was requested while the
						// session was being built.
						if (_service.IsRecording)
						{
							_service.SetCameraState(CameraState.Recording);
						}
					}
					catch (CameraAccessException e)
					{
						e.PrintStackTrace();
						return;
					}
					catch (Java.Lang.IllegalStateException e)
					{
						e.PrintStackTrace();
						return;
					}

					// The session is stored only after the repeating request was accepted; on
					// either exception the previous value stays.
					_captureSession = cameraCaptureSession;
				}
			}

			public override void OnConfigureFailed(CameraCaptureSession session)
			{
				// A failure is only shown as a toast on the UI thread; the camera state is left as
				// it is.
				Action showToastError = () => global::Android.Widget.Toast.MakeText(global::Android.App.Application.Context, "Failed to configure camera", global::Android.Widget.ToastLength.Short).Show();
				Device.BeginInvokeOnMainThread(showToastError);
			}
		}

		/// <summary>
		/// Capture callback passed to every repeating request; both overrides do nothing.
		/// </summary>
		private sealed class PreCameraCaptureCallback : CameraCaptureSession.CaptureCallback
		{
			private readonly CameraService _service;

			public PreCameraCaptureCallback(CameraService service)
			{
				_service = service;
			}

			public override void OnCaptureProgressed(CameraCaptureSession session, CaptureRequest request, CaptureResult partialResult)
			{
			}

			public override void OnCaptureCompleted(CameraCaptureSession session, CaptureRequest request, TotalCaptureResult result)
			{
			}
		}

		/// <summary>
		/// Receives JPEG images from the reader on the background handler, limits them to
		/// FrameRate, and collects per-second frame and processing statistics.
		/// </summary>
		private sealed class OnJpegImageAvailableListener : Java.Lang.Object, ImageReader.IOnImageAvailableListener
		{
			private CameraService _service;
			private int _fps;
			private TimeSpan _processingTime;
			private DateTime _lastGrabTime = DateTime.MinValue;
			internal readonly System.Timers.Timer VideoStatsTimer = new System.Timers.Timer(1000.0);

			public void Initialize(CameraService service)
			{
				_service = service;
				VideoStatsTimer.Elapsed += OnVideoStatsTimerElapsed;
			}

			public void OnImageAvailable(ImageReader reader)
			{
				if (_service is null)
				{
					return;
				}

				// Example: at FrameRate 10 the interval is 100 ms; images arriving sooner are not
				// acquired, and a later AcquireLatestImage takes the newest one.
				TimeSpan expirationTimeSpan = TimeSpan.FromMilliseconds(1000F / FrameRate);
				DateTime readyToGrabTime = _lastGrabTime + expirationTimeSpan;

				if (DateTime.Now < readyToGrabTime)
				{
					return;
				}

				// Counted before acquiring, so a failed acquire still counts toward the reported
				// frame rate.
				_fps++;

				global::Android.Media.Image image = null;
				DateTime imageProcessingStartTime = DateTime.Now;

				try
				{
					image = reader.AcquireLatestImage();
					_lastGrabTime = DateTime.Now;
				}
				catch (Java.Lang.IllegalStateException e)
				{
					Xamarin.Forms.Application.Current.TraceLocal("Error occured while reading image from camera #" + _cameraId, e);
				}

				if (image != null)
				{
					try
					{
						switch (image.Format)
						{
							// Raw sensor images are skipped without processing.
							case ImageFormatType.RawSensor:
							{
								break;
							}

							case ImageFormatType.Jpeg:
							{
								// A JPEG image has its compressed bytes in the first plane; the
								// buffer is rewound and copied in full.
								Java.Nio.ByteBuffer buffer = image.GetPlanes()[0].Buffer;
								buffer.Rewind();

								byte[] bytes = new byte[buffer.Remaining()];

								buffer.Get(bytes);

								if (bytes.Length != 0)
								{
									// Orientation is refreshed before _bitmapRotation is read
									// below, so the rotation follows the current display rotation.
									_service.ApplyJpegOrientation();
									BitmapFactory.Options opt = new BitmapFactory.Options();

									Bitmap bmp = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length, opt);

									int rotate = _service._bitmapRotation;
									Bitmap rotated = bmp;

									// The bitmap is rotated in software by _bitmapRotation; at 0
									// the decoded bitmap is used as is.
									if (rotate != 0)
									{
										Matrix matrix = new Matrix();
										matrix.PostRotate(rotate);
										rotated = Bitmap.CreateBitmap(bmp, 0, 0, bmp.Width, bmp.Height, matrix, true);
									}

									_service.Enqueue(rotated);

									// Enqueue has already compressed the frame, so the native
									// bitmap memory can be released now.
									if (rotated != null && rotated != bmp)
									{
										rotated.Recycle();
										rotated.Dispose();
									}

									bmp?.Recycle();
									bmp?.Dispose();
								}

								break;
							}

							default:
							{
								Xamarin.Forms.Application.Current.Trace("Error", $"Cannot save image, unexpected image format ({image.Format})", string.Empty, this);
								break;
							}
						}

						// Processing time is summed over the images that were handled in this
						// second.
						_processingTime += DateTime.Now - imageProcessingStartTime;
					}
					catch (Exception e)
					{
						Xamarin.Forms.Application.Current.Trace("Error occured while saving image.", e);
					}
					finally
					{
						// Closing returns the image to the reader, which holds at most two at a
						// time.
						image.Close();
						image.Dispose();
					}
				}
			}

			protected override void Dispose(bool disposing)
			{
				base.Dispose(disposing);
				// The stats timer is detached and disposed with the listener.
				VideoStatsTimer.Elapsed -= OnVideoStatsTimerElapsed;
				VideoStatsTimer.Dispose();
			}

			private void OnVideoStatsTimerElapsed(object sender, ElapsedEventArgs e)
			{
				// Example: 10 frames with 250 ms of processing give FrameRate 10 and 25 ms per
				// image; with no frames the average is 0.
				_service.VideoStats.FrameRate = _fps;
				_service.VideoStats.ImageProcessingTime = _fps == 0 ? 0 : _processingTime.Milliseconds / _fps;
				_fps = 0;
				_processingTime = TimeSpan.Zero;
			}
		}

		private sealed class StateCallback : CameraDevice.StateCallback
		{
			private readonly CameraService _service;

			public StateCallback(CameraService service)
			{
				_service = service;
			}

			/// <summary>
			/// Runs on the background handler once OpenCamera has succeeded.
			/// </summary>
			public override void OnOpened(CameraDevice camera)
			{
				Xamarin.Forms.Application.Current.Trace("Information", "Camera #" + camera.Id + " opened successfully.", string.Empty, _service);

				try
				{
					lock (_lockCameraState)
					{
						// Opening has been answered, so the permit taken in
						// StartCameraCaptureAsync is released.
						_mutexCameraLock.Release();

						// The camera device has become operational.
						_cameraDevice = camera;
						// The reader created by InitializeCamera must exist; its surface is the
						// only target of the preview request.
						global::Android.Views.Surface imageReaderSurface = _jpegImageReader.Surface;
						_previewRequestBuilder = _cameraDevice.CreateCaptureRequest(CameraTemplate.Preview);
						_previewRequestBuilder.AddTarget(imageReaderSurface);

						_previewRequestBuilder.Set(CaptureRequest.ControlVideoStabilizationMode, CONTROL_MODE_AUTO);
						// The camera encodes at quality 50; Enqueue later re-encodes the rotated
						// bitmap at 100.
						_previewRequestBuilder.Set(CaptureRequest.JpegQuality, Java.Lang.Byte.ValueOf(50));
						_previewRequestBuilder.Set(CaptureRequest.JpegThumbnailQuality, Java.Lang.Byte.ValueOf(50));
						_previewRequestBuilder.Set(CaptureRequest.ControlMode, CONTROL_MODE_AUTO);

						// Orientation is set before the session is created so the first frames
						// already carry it.
						_service.ApplyJpegOrientation();
						// IsFlashlight is read back from the builder's flash mode so it matches
						// the new device.
						_service.SetFlashlightState((int)_previewRequestBuilder.Get(CaptureRequest.FlashMode) == FLASH_MODE_TORCH);

						// Here, we create a CameraCaptureSession for camera preview.
						_cameraDevice.CreateCaptureSession(new List<global::Android.Views.Surface>() { imageReaderSurface }, new CameraPreviewCaptureCallback(_service), _backgroundHandler);
					}
				}
				catch (Exception e)
				{
					Xamarin.Forms.Application.Current.Trace("Error occured while creating the capture session.", e);
				}
			}

			/// <summary>
			/// The device is gone: state becomes Stopped, the permit is released, and the device is
			/// closed and cleared under the lock.
			/// </summary>
			public override void OnDisconnected(CameraDevice camera)
			{
				Xamarin.Forms.Application.Current.Trace("Information", "Camera #" + camera.Id + " disconnected.", string.Empty, _service);
				lock (_lockCameraState)
				{
					_service.SetCameraState(CameraState.Stopped);
					_mutexCameraLock.Release();
					camera.Close();
					_cameraDevice = null;
				}
			}

			/// <summary>
			/// Handled like a disconnect; the error code is only traced.
			/// </summary>
			public override void OnError(CameraDevice camera, [GeneratedEnum] CameraError error)
			{
				Xamarin.Forms.Application.Current.Trace("Information", string.Format("Camera #{0} device error: {1}.", camera.Id, error), string.Empty, _service);
				lock (_lockCameraState)
				{
					_service.SetCameraState(CameraState.Stopped);
					_mutexCameraLock.Release();
					camera.Close();
					_cameraDevice = null;
				}
			}
		}

		/// <summary>
		/// Registered for all cameras; events are applied only for the selected camera id, and an
		/// unavailable torch counts as off.
		/// </summary>
		private sealed class TorchCallback : CameraManager.TorchCallback
		{
			private readonly CameraService _service;

			public TorchCallback(CameraService service)
			{
				_service = service;
			}

			public override void OnTorchModeChanged(string cameraId, bool enabled)
			{
				if (_cameraId == cameraId)
				{
					_service.SetFlashlightState(enabled);
				}
			}

			public override void OnTorchModeUnavailable(string cameraId)
			{
				if (_cameraId == cameraId)
				{
					_service.SetFlashlightState(false);
				}
			}
		}
		#endregion
	}
}
