/*
 * Decides whether a video feed may offer playback, and reports two flags to it through
 * SetPlayingCapabilities. When the feed loads a camera, the behavior fetches through the feed's
 * cache the camera's subtype, two privileges and its Playback feature capability, and keeps them
 * in fields. Every trigger funnels into ProcessPlaybackCapability, which recomputes both flags
 * from those fields. The triggers are a camera load, a stream format change, a stream availability
 * change and an app life-cycle step. A cancellation token is created on attach and cancelled on
 * detach or dispose, so recomputations that arrive afterwards no longer update the feed.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

using Xamarin.Forms;

using Lantedor.Extensions;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Behaviors;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Mobile.Video.Data;
using Lantedor.Mobile.Core.Events;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Mobile.Video.VideoFeedBehaviors
{
    public class VideoFeedPlaybackControllerBehavior : BehaviorBase<IVideoFeed>
    {
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private readonly IVideoStreamAvailabilityService _videoStreamAvailabilityService;

        private Guid _cameraId = Guid.Empty;

        private EntityPrivilegeData _privileges = null;

        /// <summary>
        /// Only OnResume permits playback. The value is replaced by each life-cycle event before
        /// the flags are recomputed.
        /// </summary>
        private AppLifeCycleStep _currentAppLifeCycleStep;

        private bool _cameraHasPlaybackCapability = false;
        /// <summary>
        /// Set from the camera subtype. It blocks only the general playback flag, not the
        /// capability-based one.
        /// </summary>
        private bool _isGhostCamera = false;

        private IEventAggregator _eventAggregator;

        /// <summary>
        /// A new source is made on each attach. CancelProcessingPlaybackCapability cancels,
        /// disposes and clears it, and the copied token in _cancellationToken then stays cancelled,
        /// which is what ProcessPlaybackCapability checks.
        /// </summary>
        private System.Threading.CancellationTokenSource _cancellationTokenSource = null;
        private System.Threading.CancellationToken _cancellationToken;

        #region Constructor / Destructor

        public VideoFeedPlaybackControllerBehavior(  IWorkspaceSecurityCenterClient workspaceSecurityCenterClient, 
                                                     IVideoStreamAvailabilityService videoStreamAvailabilityService,
                                                     IEventAggregator eventAggregator)
        {
            _workspaceSecurityCenterClient = workspaceSecurityCenterClient;
            _videoStreamAvailabilityService = videoStreamAvailabilityService;
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// The availability service is disposed along with this behavior, so it is not usable by
        /// anything else afterwards.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                CancelProcessingPlaybackCapability();

                _videoStreamAvailabilityService.StreamAvailabilityChanged -= OnStreamAvailabilityChanged;
                _videoStreamAvailabilityService.Dispose();
            }

            base.Dispose(isDisposing);
        }

        #endregion

        protected override void OnAttachTo(IVideoFeed videoFeed, bool fromActivation = false)
        {
            videoFeed.VideoSourceLoaded += OnCameraSet;
            videoFeed.HasValidStreamFormatChanged += OnHasValidStreamFormatChanged;
            _videoStreamAvailabilityService.StreamAvailabilityChanged += OnStreamAvailabilityChanged;

            _eventAggregator.GetEvent<AppLifeCycleEvent>().Subscribe(OnAppLifeCycleEvent, EventAggregator.CallOnBackgroundThread, true);

            // A fresh source on each attach re-enables the feed updates that the previous detach
            // cancelled.
            _cancellationTokenSource = new System.Threading.CancellationTokenSource();
            _cancellationToken = _cancellationTokenSource.Token;

            // On activation the handler runs even for an empty id. Deactivation kept _cameraId, so
            // an unchanged camera skips the privilege request and only recomputes the flags.
            if (videoFeed.VideoSourceId != Guid.Empty || fromActivation)
                OnCameraSet(this, videoFeed.VideoSourceId);
        }


        protected override void OnDetachFrom(IVideoFeed videoFeed, bool fromDeactivation = false)
        {
            videoFeed.VideoSourceLoaded -= OnCameraSet;
            videoFeed.HasValidStreamFormatChanged -= OnHasValidStreamFormatChanged;
            _videoStreamAvailabilityService.StreamAvailabilityChanged -= OnStreamAvailabilityChanged;

            _eventAggregator.GetEvent<AppLifeCycleEvent>().Unsubscribe(OnAppLifeCycleEvent);

            CancelProcessingPlaybackCapability();

            // A full detach forgets the camera so that the next attach reloads everything. A
            // deactivation keeps the loaded state for reactivation and forces both flags off. It
            // sets them directly because the cancelled token would stop ProcessPlaybackCapability
            // from writing.
            if (!fromDeactivation)
            {
                _privileges = null;
                _cameraHasPlaybackCapability = false;
                _isGhostCamera = false;
                _cameraId = Guid.Empty;
                return;
            } 
            
            AssociatedObject.SetPlayingCapabilities(false, false);
        }


        private void OnHasValidStreamFormatChanged(object sender, bool hasValidFormat)
        {
            ProcessPlaybackCapability();
        }

        private void OnAppLifeCycleEvent(AppLifeCycleStep appLifeCycleStep)
        {
            _currentAppLifeCycleStep = appLifeCycleStep;

            ProcessPlaybackCapability();
        }

        private void OnStreamAvailabilityChanged(object sender, VideoStreamAvailabilityChangedEventArgs streamArgs)
        {
            ProcessPlaybackCapability();
        }
        
        /// <summary>
        /// The null-conditional calls let both detach and dispose call this; a second call finds no
        /// source and does nothing.
        /// </summary>
        private void CancelProcessingPlaybackCapability()
        {
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource?.Dispose();
            _cancellationTokenSource = null;
        }

        private void ProcessPlaybackCapability()
        {
            if (AssociatedObject == null)
                return;

            // All four conditions gate both flags. A null _privileges, meaning the current
            // camera's load has not reached that point, turns both flags off.
            var isVideoAllowed = _privileges != null &&
                        _videoStreamAvailabilityService.CanStream &&
                        _currentAppLifeCycleStep == AppLifeCycleStep.OnResume &&
                        AssociatedObject.HasValidStreamFormat;

            // Each flag needs its own privilege from the requested pair. The first also excludes
            // ghost cameras, and the second needs a supported Playback capability. For example,
            // with video allowed, both privileges granted and a GhostCamera without that
            // capability, both flags are false; if the capability is supported, only
            // canPlaybackFromCapabilities is true.
            bool canPlayback = isVideoAllowed && _privileges.HasGrantedPrivilege("{b1e51df7-a180-4cde-90c7-6f925b819838}") && !_isGhostCamera;
            bool canPlaybackFromCapabilities = isVideoAllowed && _privileges.HasGrantedPrivilege("{6ab50ae5-c1b0-4c68-b95d-f5d31b1f6911}") && _cameraHasPlaybackCapability;

            // Once detach has cancelled the token, late triggers such as a privilege load that is
            // finishing stop here instead of writing to the feed.
            if (!_cancellationToken.IsCancellationRequested)
            {
                AssociatedObject.SetPlayingCapabilities(canPlayback, canPlaybackFromCapabilities);
            }
        }

        /// <summary>
        /// This is async void because it is an event handler. Clearing the privileges and
        /// capability before awaiting makes any recomputation during the load report no playback. A
        /// repeated id skips the load and only recomputes.
        /// </summary>
        private async void OnCameraSet(object sender, Guid cameraId)
        {
            if (_cameraId != cameraId)
            {
                _cameraId = cameraId;
                _cameraHasPlaybackCapability = false;
                _privileges = null;

                await RequestPlaybackPrivilegesAsync(cameraId);
            }

            ProcessPlaybackCapability();
        }


        private async Task RequestPlaybackPrivilegesAsync(Guid cameraId)
        {
            try
            {
                // If the feed or its cache is null, the await receives null and throws, and the
                // catch traces it. The key mixes the camera id with the field name, and the entity
                // is fetched with only the CameraSubType field.
                var cameraEntity = await AssociatedObject?.Cache?.GetOrCreate(
                    key: cameraId.GetHashCode() ^ nameof(CameraEntity.CameraSubType).GetHashCode(),
                    createItem: async () => await _workspaceSecurityCenterClient.GetEntityAsync<Sdk.Rest.Client.Client.Model.CameraEntity>(
                                                    id: cameraId,
                                                    fields: new[] { nameof(CameraEntity.CameraSubType) }),
                    entryOptions: VideoFeed.CacheEntryOptions);
                // A load that ends after the camera changed is dropped, here and after each await
                // below, so it cannot overwrite the state of the current camera.
                if (cameraId != _cameraId)
                    return;
                _isGhostCamera = cameraEntity.CameraSubType == "GhostCamera";

                // To prevent allocations, create an EntityPrivilegeData object with preset privileges of interest
                // as the transaction below will adds the rights that succeed
                // Without initial requested privileges, EntityPrivilegeData will create a collection
                _privileges = new EntityPrivilegeData(cameraEntity);
                _privileges.RequestedPrivileges.Add(new Guid("{b1e51df7-a180-4cde-90c7-6f925b819838}"));
                _privileges.RequestedPrivileges.Add(new Guid("{6ab50ae5-c1b0-4c68-b95d-f5d31b1f6911}"));

                IFeatureCapability playbackCapability;
                // Each privilege is looked up in the cache first. On a miss, its call is queued
                // into the transaction, and its callback stores the answer in a captured variable
                // that createItem returns once QueueAsync completes.
                using (Transaction transaction = _workspaceSecurityCenterClient.CreateTransaction())
                {
                    foreach (Guid privilege in _privileges.RequestedPrivileges)
                    {
                        var hasPrivilegesTask = cameraEntity.HasPrivilegesAsync(new List<Guid> { privilege });
                        var privilegeGranted = await AssociatedObject?.Cache?.GetOrCreate(
                            key: privilege.GenerateUniqueInt(cameraId),
                            createItem: async () =>
                            {
                                bool isPrivilegeGranted = false;
                                await transaction.QueueAsync(
                                    call: hasPrivilegesTask,
                                    callback: granted =>
                                    {
                                        isPrivilegeGranted = granted;
                                        return Task.CompletedTask;
                                    });

                                return isPrivilegeGranted;
                            },
                            entryOptions: VideoFeed.CacheEntryOptions);

                        // Grants are recorded only while the load still belongs to the current
                        // camera.
                        if (privilegeGranted && cameraId == _cameraId)
                        {
                            _privileges.GrantedPrivileges.Add(privilege);
                        }
                    }

                    // The queued calls run here, after the loop, and the using block disposes the
                    // transaction afterwards.
                    await transaction.ExecuteAsync();
                }

                // The key holds the camera id, so each camera sharing this cache gets its own result.
                playbackCapability = await AssociatedObject?.Cache?.GetOrCreate(key: cameraId.GenerateUniqueInt("Playback"), 
                    createItem: async () =>
                    {
                        var cameraCapabilities = await cameraEntity.GetFeatureCapabilitiesAsync();
                        // A missing capability list or no Playback entry gives null, which leaves
                        // _cameraHasPlaybackCapability false.
                        return cameraCapabilities?.FirstOrDefault(capability => capability.Id == "Playback");
                    },
                    entryOptions: VideoFeed.CacheEntryOptions);

                if (playbackCapability != null && playbackCapability.Supported && cameraId == _cameraId)
                {
                    _cameraHasPlaybackCapability = true;
                }
            }
            catch (Exception ex)
            {
                // Failures are only traced. Fields set before the exception keep their values, and
                // OnCameraSet still calls ProcessPlaybackCapability afterwards.
                Application.Current.Trace("An error has occurred while accessing playback privileges", ex, null, nameof(RequestPlaybackPrivilegesAsync));
            }
        }
    }
}
