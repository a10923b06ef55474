/*
 * Tracks whether the feed's camera is recording and whether the user may record manually. It
 * exposes both through IVideoRecorder properties that raise their change events only when a value
 * actually changes. When the feed loads a camera, the behavior fetches the camera's running and
 * recording states through the feed's cache. It then registers a recording-state change detection
 * with an entity monitor and evaluates a recording privilege. The monitor is built on the first
 * attach that is not an activation and is disposed with the behavior. A full detach clears the
 * detection and the camera, while a deactivation keeps both for reactivation.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Behaviors;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Extensions;

using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using System.Linq.Expressions;
using Lantedor.Mobile.Video.Data;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.VideoFeedBehaviors
{
    public class VideoFeedRecordingBehavior : BehaviorBase<IVideoFeed>, IVideoRecorder
    {
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;

        /// <summary>
        /// Built once with a Cameras mask limited to RecordingState. It is kept across deactivation
        /// and full detach and released only in Dispose.
        /// </summary>
        private IEntityCacheTask _entityCache;

        /// <summary>
        /// Handle of the active detection. It is cleared before another camera loads, so only the
        /// current camera drives IsRecording.
        /// </summary>
        private Guid _recordingFieldDetectionId = Guid.Empty;

        private CameraEntity _camera;

        private bool _canManuallyRecord = false;
        private bool _isRecording = false;

        #region Constructor / Destructor

        public VideoFeedRecordingBehavior(IWorkspaceSecurityCenterClient workspaceSecurityCenterClient)
        {
            _workspaceSecurityCenterClient = workspaceSecurityCenterClient;
        }

        #endregion

        #region IVideoRecorder Implementation

        /// <summary>
        /// The setter raises CanManuallyRecordChanged only on a real change; for example, setting
        /// false twice in a row raises nothing.
        /// </summary>
        public bool CanManuallyRecord
        {
            get => _canManuallyRecord;
            private set
            {
                if (_canManuallyRecord != value)
                {
                    _canManuallyRecord = value;
                    CanManuallyRecordChanged?.Invoke(this, value);
                }
            }
        }

        public bool IsRecording
        {
            get => _isRecording;
            private set
            {
                if (_isRecording != value)
                {
                    _isRecording = value;
                    IsRecordingChanged?.Invoke(this, value);
                }
            }
        }

        public event EventHandler<bool> IsRecordingChanged;

        /// <summary>
        /// Errors are traced and not rethrown, including the NullReferenceException raised when no
        /// camera has loaded, so callers get a completed task either way. The resulting state
        /// arrives through IsRecordingChanged from the detection.
        /// </summary>
        public async Task StartRecordingAsync()
        {
            try
            {
                await _camera.StartRecordingAsync();
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while starting recording", e, this, nameof(StartRecordingAsync));
            }
        }

        public async Task StopRecordingAsync()
        {
            try
            {
                await _camera.StopRecordingAsync();
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while stopping recording", e, this, nameof(StopRecordingAsync));
            }
        }

        public event EventHandler<bool> CanManuallyRecordChanged;

        #endregion

            /// <summary>
            /// An activation skips building the monitor because an earlier attach built it. Unlike
            /// the playback behavior, an empty id never triggers a load here.
            /// </summary>
            protected override void OnAttachTo(IVideoFeed videoFeed, bool fromActivation = false)
        {
            if (!fromActivation)
            {
                if (_entityCache == null)
                {
                    _entityCache = _workspaceSecurityCenterClient.BuildEntityMonitor();
                    _entityCache.AddEntityTypeMask("Cameras", new FieldList(nameof(CameraEntity.RecordingState)));
                }
            }
            videoFeed.VideoSourceLoaded += OnCameraSet;
            if (videoFeed.VideoSourceId != Guid.Empty)
                OnCameraSet(this, videoFeed.VideoSourceId);
        }

        protected override void OnDetachFrom(IVideoFeed videoFeed, bool fromDeactivation = false)
        {
            videoFeed.VideoSourceLoaded -= OnCameraSet;

            // Deactivation keeps the camera and the detection, so reactivating with the same
            // camera skips the fetch and only re-evaluates.
            if (!fromDeactivation)
            {
                _camera = null;
                _entityCache.ClearAllDetectionAsync(_recordingFieldDetectionId);
                _recordingFieldDetectionId = Guid.Empty;
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                _entityCache?.Dispose();
                _entityCache = null;
            }
            base.Dispose(isDisposing);
        }

        /// <summary>
        /// This is an async void event handler, so every failure has to be caught here. A different
        /// camera first clears the old detection so its callbacks stop changing IsRecording, then
        /// the new camera is loaded and a new detection starts. The same camera goes straight to
        /// re-evaluation.
        /// </summary>
        private async void OnCameraSet(object sender, Guid cameraId)
        {
            try
            {
                if (_camera == null || _camera.Id != cameraId)
                {
                    if (_recordingFieldDetectionId != Guid.Empty)
                    {
                        await _entityCache.ClearAllDetectionAsync(_recordingFieldDetectionId);
                        _recordingFieldDetectionId = Guid.Empty;
                    }
                    // The cache key covers the camera id and both field names, and the entity is
                    // fetched with only RunningState and RecordingState.
                    _camera = await AssociatedObject?.Cache?.GetOrCreate(key: cameraId.GenerateUniqueInt(nameof(CameraEntity.RunningState), nameof(CameraEntity.RecordingState)),
                                                         createItem: async () => await _workspaceSecurityCenterClient.GetEntityAsync<CameraEntity>(
                                                             id: cameraId,
                                                             fields: new[] {
                                                             nameof(CameraEntity.RunningState),
                                                             nameof(CameraEntity.RecordingState)}),
                                                         entryOptions: VideoFeed.CacheEntryOptions);
                    await StartRecordingDetection(_camera);
                }

                await EvaluateCanRecord(_camera);
                // A missing camera or state counts as Off. Only On and OnLocked mean recording, so
                // OffLocked gives false.
                IsRecording = (_camera?.RecordingState ?? "Off") == "On" || (_camera?.RecordingState ?? "Off") == "OnLocked";
            }
            catch (Exception ex)
            {
                Application.Current.Trace(nameof(OnCameraSet), ex, "OnCameraSet");
            }
        }

        private async Task StartRecordingDetection(CameraEntity camera)
        {
            try
            {
                // The callback applies the same On/OnLocked rule as OnCameraSet, so pushed changes
                // agree with the initial read. A failure is traced and leaves
                // _recordingFieldDetectionId as it was.
                _recordingFieldDetectionId = await _entityCache.DetectFieldChangeAsync(() => camera.RecordingState,
                    (entity, newValue, oldValue) =>
                    {
                        switch (newValue)
                        {
                            case "On":
                            case "OnLocked":
                                IsRecording = true;
                                break;
                            default:
                                IsRecording = false;
                                break;
                        }
                        return Task.CompletedTask;
                    });
            }
            catch (Exception ex)
            {
                Application.Current.Trace("Error", "An exception occured while trying to setup the video feed recording behavior", ex, this, nameof(StartRecordingDetection));
            }
        }

        /// <summary>
        /// A failed or missing privilege lookup leaves hasCanRecordPrivilege false, so manual
        /// recording is not offered. The cache key pairs the privilege id with the camera id, so
        /// each camera keeps its own answer.
        /// </summary>
        private async Task EvaluateCanRecord(CameraEntity camera)
        {
            bool hasCanRecordPrivilege = false;
            try
            {
                var canRecordId = new Guid("{a3ef1ed7-b755-4774-b23c-b6ef3cb2b9fc}");

                hasCanRecordPrivilege = await AssociatedObject?.Cache?.GetOrCreate(
                    key: canRecordId.GenerateUniqueInt(camera.Id),
                    createItem: async () => await camera.HasPrivilegesAsync(new List<Guid> { canRecordId }),
                    entryOptions: VideoFeed.CacheEntryOptions);
            }
            catch (Exception ex)
            {
                Application.Current.Trace("Error", "An exception occured while trying to evaluate can record", ex, this, nameof(EvaluateCanRecord));
            }

            // Locked states in either direction forbid manual recording, and a null RunningState
            // counts as NotRunning. For example, with the privilege granted and any running state
            // other than NotRunning, Off gives true while OffLocked gives false.
            bool cameraRecordingIsLocked = _camera.RecordingState == "OnLocked" || _camera.RecordingState == "OffLocked";
            bool isCameraRunning = (_camera.RunningState ?? "NotRunning") != "NotRunning";

            CanManuallyRecord = hasCanRecordPrivilege && !cameraRecordingIsLocked && isCameraRunning;
        }
    }
}
