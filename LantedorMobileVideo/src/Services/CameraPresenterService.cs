/*
 * Turns a list of entities into a video view. The extractor service finds the cameras, privilege
 * lookups decide whether the user may view them, and the navigation service opens either a modal
 * multi-camera player or a single-camera player. Each failure shows a long toast unless silentFail
 * is set, and the boolean result tells callers whether a player was opened. Cancellation is
 * checked between the awaited stages, so a cancelled token throws instead of returning false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Core.Services;
using static Lantedor.Mobile.Video.Pages.Pages;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Workspace.SecurityCenterClient;

namespace Lantedor.Mobile.Video.Services
{
    internal class CameraPresenterService : ICameraPresenterService
    {
        private readonly INavigationService _navigationService;
        private readonly IToastMessageService _toastService;
        private readonly ICameraExtractorService _cameraExtractorService;
        /// <summary>
        /// Fixed set of six entity types exposed through the interface, built once per instance and
        /// read-only to callers.
        /// </summary>
        public IReadOnlyList<Type> CameraHolderTypes { get; } = new List<Type>()
        {
            typeof(CameraEntity),
            typeof(SequenceEntity),
            typeof(TileLayoutEntity),
            typeof(DoorEntity),
            typeof(LprUnitEntity),
            typeof(PatrollerEntity)
        };

        public CameraPresenterService(INavigationService navigationService, IToastMessageService toastService, ICameraExtractorService cameraExtractorService)
        {
            _navigationService = navigationService;
            _toastService = toastService;
            _cameraExtractorService = cameraExtractorService;
        }

        #region Public Methods

        /// <summary>
        /// Retrieve the cameras from the entities.
        /// </summary>
        /// <returns>False if no camera was found or if user don't have the privileges</returns>
        public async Task<bool> ShowCameraFromEntities(IList<Entity> entities, List<Guid> lastSelectedItems = null, bool silentFail = false, CancellationToken cancellationToken = default)
        {
            // entities must not be null. ToList hands the extractor its own list, not the caller's
            // IList.
            var cameras = await _cameraExtractorService.ExtractCamerasAsync(entities.ToList(), cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();

            if (!cameras.Any())
            {
                // The toast is skipped when silentFail is true, but the method still returns
                // false.
                if (!silentFail) _toastService.DisplayLongToast(ResourcesProvider.GetString("STE_LABEL_NO_CAMERAS_FOUND"));

                return false;
            }

            IList<Guid> guids = null;
            // When the helper has no privilege GUIDs for the "Cameras" key, two fixed GUIDs are
            // used instead; the check below tests these same two values.
            if (!PrivilegeHelper.TryGetPrivilegesGuids("Cameras", out guids))
            {
                guids = new List<Guid>() { new Guid("{6ab50ae5-c1b0-4c68-b95d-f5d31b1f6911}"), new Guid("{b1e51df7-a180-4cde-90c7-6f925b819838}") };
            }
            cancellationToken.ThrowIfCancellationRequested();

            var entitiesPrivileges = await PrivilegeHelper.GetEntitiesPrivileges(cameras.ToList<object>(), guids.ToList());

            // Passes if any PrivilegeData entry grants either GUID, so one permitted camera among
            // several is enough. A null result, or no grant on any camera, returns false.
            if (entitiesPrivileges is null || !(entitiesPrivileges.PrivilegeData.Any(x => x.HasGrantedPrivilege("{b1e51df7-a180-4cde-90c7-6f925b819838}")) || entitiesPrivileges.PrivilegeData.Any(x => x.HasGrantedPrivilege("{6ab50ae5-c1b0-4c68-b95d-f5d31b1f6911}"))))
            {
                if (!silentFail) _toastService.DisplayLongToast(ResourcesProvider.GetString("STR_INSUFFICIENT_PRIVILEGES"));

                return false;
            }

            cancellationToken.ThrowIfCancellationRequested();
            
            // Count() enumerates the extracted sequence again. Two or more cameras go to the
            // multi-camera player; otherwise exactly one remains, because the empty case has
            // already returned.
            if (cameras.Count() > 1)
            {
                // Only CameraEntity items are passed on, so other extracted types are dropped
                // here; lastSelectedItems is forwarded unchanged and may be null.
                var multiParams = new MultiVideoPlayer.Parameters()
                {
                    Entities = new List<Entity>(cameras.OfType<CameraEntity>()),
                    ShowEntityName = true,
                    LastSelectedItems = lastSelectedItems
                };
                await _navigationService.NavigateAsync(MultiVideoPlayer.Id, multiParams, useModalNavigation: true);
            }
            else
            {
                var playerParams = new VideoPlayer.Parameters()
                {
                    CameraId = cameras.First().Id,
                    Privileges = entitiesPrivileges.PrivilegeData[0]
                };
                await _navigationService.NavigateAsync(VideoPlayer.Id, playerParams, useModalNavigation: true);
            }
            return true;
        }

        #endregion
    }
}
