/*
 * Turns what a video feed and the stream availability service report into one localized error
 * message and detail pair. Each subscribed event updates a field, then calls ProcessError.
 * ProcessError picks the first matching case in a fixed priority order and raises
 * ErrorMessageChanged, with empty strings when nothing is wrong. When the feed reports a camera,
 * the camera's encryption flag and its live and playback view privileges are fetched through the
 * feed's cache, and they feed the same decision. A detach caused by deactivation keeps that camera
 * data, so reactivating on the same camera skips the fetch.
 */
using Lantedor.Mobile.Core;
using System;
using System.Collections.Generic;
using Lantedor.Extensions;
using Lantedor.Mobile.Core.Behaviors;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Mobile.Video.VideoClientImplementations;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Enumerations;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.VideoFeedBehaviors
{
    /// <summary>
    /// Handle errors
    /// </summary>
    public class VideoFeedErrorHandlingBehavior : BehaviorBase<IVideoFeed>
    {
        /// <summary>
        /// Both GUID strings are parsed into Guid values when privileges are requested. When
        /// privileges are checked, they are passed as text to HasGrantedPrivilege.
        /// </summary>
        private const string ViewLiveVideoPrivilege = "{b1e51df7-a180-4cde-90c7-6f925b819838}";
        private const string ViewPlaybackVideoPrivilege = "{6ab50ae5-c1b0-4c68-b95d-f5d31b1f6911}";

        private readonly IVideoStreamAvailabilityService _videoStreamAvailabilityService;
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;

        /// <summary>
        /// Null until a fetch for the current camera finishes. While it is null,
        /// HasPrivilegesToViewVideo counts as true.
        /// </summary>
        private EntityPrivilegeData _privileges;
        /// <summary>
        /// The camera whose privileges were last requested. A repeated VideoSourceLoaded for the
        /// same id skips a new fetch.
        /// </summary>
        private Guid _cameraId = Guid.Empty;
        /// <summary>
        /// Kept until a new playback error replaces it; detaching does not clear it.
        /// </summary>
        private VideoStreamingError _lastVideoError = VideoStreamingError.None;
        private bool _encryptionEnabled;
        /// <summary>
        /// Set when the feed reports that no stream is left for automatic selection, and cleared on
        /// every detach.
        /// </summary>
        private bool _noMoreStreamAvailableForAutomaticSelection;
        /// <summary>
        /// Holds the last distinct start-source error, starting at NONE. Detaching does not reset
        /// it.
        /// </summary>
        private VideoFeedStartSourceError _lastStartSourceError = VideoFeedStartSourceError.NONE;
        /// <summary>
        /// Viewing counts as denied only when privileges are loaded and neither one is granted. For
        /// example: live granted and playback not gives true; neither granted gives false; not
        /// loaded yet gives true.
        /// </summary>
        private bool HasPrivilegesToViewVideo => (_privileges?.HasGrantedPrivilege(ViewLiveVideoPrivilege) ?? true)
                                                 || (_privileges?.HasGrantedPrivilege(ViewPlaybackVideoPrivilege) ?? true);
        public string ErrorMessage { get; private set; }
        public string ErrorDetails { get; private set; }

        /// <inheritdoc />
        public event EventHandler<VideoErrorMessageArgs> ErrorMessageChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="VideoFeedErrorHandlingBehavior"/> class.
        /// </summary>
        /// <param name="videoStreamAvailabilityService">Service handling the availability of the stream</param>
        /// <param name="workspaceSecurityCenterClient">The sc client</param>
        public VideoFeedErrorHandlingBehavior(IVideoStreamAvailabilityService videoStreamAvailabilityService, IWorkspaceSecurityCenterClient workspaceSecurityCenterClient)
        {
            _videoStreamAvailabilityService = videoStreamAvailabilityService;
            _workspaceSecurityCenterClient = workspaceSecurityCenterClient;
        }

        /// <inheritdoc />
        protected override void Dispose(bool isDisposing)
        {
            // The injected availability service is disposed together with this behavior, after its
            // handler is removed.
            if (isDisposing)
            {
                _videoStreamAvailabilityService.StreamAvailabilityChanged -= OnStreamAvailabilityChanged;
                _videoStreamAvailabilityService.Dispose();
            }
            
            base.Dispose(isDisposing);
        }

        /// <inheritdoc />
        protected override void OnAttachTo(IVideoFeed videoFeed, bool fromActivation)
        {
            videoFeed.VideoSourceLoaded += OnCameraSet;
            videoFeed.PlaybackErrorReceived += OnPlaybackErrorReceived;
            videoFeed.HasValidStreamFormatChanged += OnHasValidStreamFormatChanged;
            videoFeed.AutomaticStreamSelectionUnavailable += OnAutomaticStreamSelectionUnavailable;
            videoFeed.StartSourceExceptionThrown += OnVideoClientBuildError;

            _videoStreamAvailabilityService.StreamAvailabilityChanged += OnStreamAvailabilityChanged;

            // Reports a blocked stream or an invalid format immediately on attach, rather than
            // waiting for a change event.
            if (!_videoStreamAvailabilityService.CanStream || !videoFeed.HasValidStreamFormat)
            {
                ProcessError();
            }

            // A feed that already has a source when attached is handled the same way as a later
            // VideoSourceLoaded event.
            if (videoFeed.VideoSourceId != Guid.Empty)
                OnCameraSet(this, videoFeed.VideoSourceId);
        }

        /// <inheritdoc />
        protected override void OnDetachFrom(IVideoFeed videoFeed, bool fromDeactivation)
        {
            videoFeed.VideoSourceLoaded -= OnCameraSet;
            videoFeed.PlaybackErrorReceived -= OnPlaybackErrorReceived;
            videoFeed.HasValidStreamFormatChanged -= OnHasValidStreamFormatChanged;
            videoFeed.AutomaticStreamSelectionUnavailable -= OnAutomaticStreamSelectionUnavailable;
            videoFeed.StartSourceExceptionThrown -= OnVideoClientBuildError;
            _videoStreamAvailabilityService.StreamAvailabilityChanged -= OnStreamAvailabilityChanged;

            // Cleared on every detach, so a reattached feed does not start with the no-stream
            // detail.
            _noMoreStreamAvailableForAutomaticSelection = false;

            // After a deactivation, the camera id, privileges and encryption flag are kept, so
            // reactivating on the same camera reuses them. After a full detach they are cleared,
            // so the next camera is fetched fresh.
            if (!fromDeactivation)
            {
                _privileges = null;
                _cameraId = Guid.Empty;
                _encryptionEnabled = false;
            }
        }

        private void OnAutomaticStreamSelectionUnavailable(object sender, EventArgs e)
        {
            _noMoreStreamAvailableForAutomaticSelection = true;
            ProcessError();
        }

        private void OnStreamAvailabilityChanged(object sender, VideoStreamAvailabilityChangedEventArgs streamArgs)
        {
            ProcessError();
        }

        private void OnHasValidStreamFormatChanged(object sender, bool hasValidFormat)
        {
            ProcessError();
        }

        private void OnPlaybackErrorReceived(object sender, VideoStreamingError error)
        {
            _lastVideoError = error;
            ProcessError();
        }

        private void OnVideoClientBuildError(object sender, VideoFeedStartSourceError error)
        {
            // Repeated reports of the same start error neither re-run ProcessError nor raise the
            // event again. A change back to NONE is stored and lets the later cases decide.
            if (error == _lastStartSourceError)
                return;

            _lastStartSourceError = error;

            ProcessError();
        }

        /// <summary>
        /// The order of the checks matters, because an earlier case hides the later ones:
        /// start-source error, connectivity, invalid format, encryption, no stream left for
        /// automatic selection, missing privilege, playback error, then no error. For example, an
        /// encrypted camera with an unsupported format shows the format message.
        /// </summary>
        private void ProcessError()
        {
            if (_lastStartSourceError != VideoFeedStartSourceError.NONE)
            {
                // Complex case, we follow the error received
                ErrorMessage = ResourcesProvider.GetString("STE_LABEL_UNABLE_PLAY_VIDEO");
                // The detail key is built from the enum member's name. Each
                // VideoFeedStartSourceError value other than NONE therefore needs a resource named
                // STE_MESSAGE_ERROR_VIDEO_BUILD_ followed by that name.
                ErrorDetails = ResourcesProvider.GetString($"STE_MESSAGE_ERROR_VIDEO_BUILD_{_lastStartSourceError}");
            }
            else if (!_videoStreamAvailabilityService.ConnectivityAllowsVideo)
            {
                // Special case, we may not be connected
                ErrorMessage = ResourcesProvider.GetString("STR_ERROR_VIDEOOVERCELLULAR");
                ErrorDetails = ResourcesProvider.GetString("STR_ERROR_VIDEOOVERCELLULAR_DETAIL");
            }
            else if (!AssociatedObject.HasValidStreamFormat)
            {
                ErrorMessage = ResourcesProvider.GetString("STE_LABEL_UNABLE_PLAY_VIDEO");
                ErrorDetails = ResourcesProvider.GetString("STE_LABEL_VIDEOFORMAT_NOT_SUPPORTED");
            }
            else if (_encryptionEnabled)
            {
                // Special case, encryption is not supported, so no error code will be received
                ErrorMessage = ResourcesProvider.GetString("STR_INSUFFICENT_SECURITY_INFORMATION");
                ErrorDetails = string.Empty;
            }
            else if (_noMoreStreamAvailableForAutomaticSelection)
            {
                // No stream left for automatic selection, we give a generic time drift error message
                ErrorMessage = ResourcesProvider.GetString("STE_LABEL_UNABLE_PLAY_VIDEO");
                ErrorDetails = ResourcesProvider.GetString("STE_LABEL_VIDEOERROR_TIMEDRIFT");
            }
            else if (!HasPrivilegesToViewVideo)
            {
                // Special case, user don't have the privilege to view the camera so STC doesn't return a meaningful error code
                ErrorMessage = ResourcesProvider.GetString("STR_INSUFFICIENT_PRIVILEGE_TO_VIEW_CAMERA");
                ErrorDetails = string.Empty;
            }
            else if (_lastVideoError != VideoStreamingError.None)
            {
                // if the error status can't be handled, following case will return empty message
                var message = _lastVideoError.ToText();
                // ToText can give an empty string for statuses it does not map. In that case, the
                // waiting-for-offline-source text is used instead.
                if (string.IsNullOrEmpty(message))
                    message = ResourcesProvider.GetString("STR_ERROR_WAITING_FOR_OFFLINE_SOURCE");

                ErrorMessage = message;
                ErrorDetails = string.Empty;
            }
            else
            {
                // Not a complex case or special case, there are no errors
                ErrorMessage = string.Empty;
                ErrorDetails = string.Empty;
            }

            // Raised on every call, even when the text is unchanged, so listeners also receive
            // empty strings that clear an earlier error.
            ErrorMessageChanged?.Invoke(this, new VideoErrorMessageArgs(ErrorMessage, ErrorDetails));
        }

        /// <summary>
        /// This is async void, so callers cannot await it; RequestPlaybackPrivilegesAsync catches
        /// and traces its own exceptions. When the camera changes, the privileges are cleared
        /// first, so that nothing from the previous camera is used while the new fetch runs.
        /// </summary>
        private async void OnCameraSet(object sender, Guid cameraId)
        {
            if (_cameraId != cameraId)
            {
                _cameraId = cameraId;
                _privileges = null;

                // Until this fetch completes, _privileges stays null and HasPrivilegesToViewVideo
                // returns true.
                await RequestPlaybackPrivilegesAsync(cameraId);
            }

            // Only a loaded denial calls ProcessError here. A granted or unloaded state leaves the
            // current message until another event arrives.
            if (!HasPrivilegesToViewVideo)
            {
                ProcessError();
            }
        }

        private async System.Threading.Tasks.Task RequestPlaybackPrivilegesAsync(Guid cameraId)
        {
            try
            {
                // The cache key XORs the camera id hash with the property name hash. The cached
                // value is the camera entity loaded with just EncryptionEnabled. If the feed or
                // its Cache is null, the awaited task is null; awaiting it throws, the catch
                // handles it, and _privileges stays null.
                var cameraEntity = await AssociatedObject?.Cache?.GetOrCreate(cameraId.GetHashCode() ^ nameof(Lantedor.Sdk.Rest.Client.Client.Model.CameraEntity.EncryptionEnabled).GetHashCode(),
                    async () =>
                    {
                        return await _workspaceSecurityCenterClient.GetEntityAsync<Lantedor.Sdk.Rest.Client.Client.Model.CameraEntity>(cameraId, nameof(Lantedor.Sdk.Rest.Client.Client.Model.CameraEntity.EncryptionEnabled));
                    },
                    Data.VideoFeed.CacheEntryOptions);
                var privileges = new EntityPrivilegeData(cameraEntity);
                // The constant strings are parsed into Guid values on every fetch. These two
                // entries drive the loop below.
                privileges.RequestedPrivileges.Add(new Guid(ViewLiveVideoPrivilege));
                privileges.RequestedPrivileges.Add(new Guid(ViewPlaybackVideoPrivilege));

                using (var transaction = _workspaceSecurityCenterClient.CreateTransaction())
                {
                    foreach (var privilege in privileges.RequestedPrivileges)
                    {
                        // The privilege query task is created before the cache lookup, so it
                        // exists even when the cache already holds an answer and the factory is
                        // not run.
                        var task = cameraEntity.HasPrivilegesAsync(new List<Guid> { privilege });
                        // Cached per privilege and camera. A hit returns the stored bool without
                        // queuing anything on the transaction.
                        var privilegeGranted = await AssociatedObject?.Cache?.GetOrCreate(
                            privilege.GenerateUniqueInt(cameraId),
                            async () =>
                            {
                                bool isPrivilegeGranted = false;
                                // QueueAsync awaits the call and hands its result to the callback
                                // before it returns, so the value read below is the answer.
                                await transaction.QueueAsync(task, granted =>
                                {
                                    isPrivilegeGranted = granted;
                                    return System.Threading.Tasks.Task.CompletedTask;
                                });

                                return isPrivilegeGranted;
                            },
                            Data.VideoFeed.CacheEntryOptions);

                        if (privilegeGranted)
                        {
                            privileges.GrantedPrivileges.Add(privilege);
                        }
                    }

                    // Executed after the loop, once every cache miss has queued its call, and
                    // before the using block disposes the transaction.
                    await transaction.ExecuteAsync();
                }

                // Both fields are set only after the whole sequence succeeds. If an exception
                // occurs, privileges stay null and the encryption flag keeps its previous value.
                _privileges = privileges;
                _encryptionEnabled = cameraEntity.EncryptionEnabled;
            }
            catch (Exception e)
            {
                // The error is only traced. Callers go on with no privilege data, which
                // HasPrivilegesToViewVideo treats as allowed.
                Application.Current.Trace("An error has occurred while accessing playback privileges", e);
            }
        }
    }
}
