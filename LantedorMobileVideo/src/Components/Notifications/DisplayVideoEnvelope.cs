/*
 * Turns a notification's display-entity action into an envelope that fetches the action's
 * entities, keeps those that resolve to cameras and navigates to a single or multi video player
 * page. The builder creates one envelope for each DisplayEntityAction and none for other actions.
 * The default action shows the annotation message when there is one and otherwise opens the video,
 * while the mailbox action always shows the message. Failures while opening video are traced and
 * reported through a toast instead of escaping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Enums;
using Lantedor.Mobile.Client.Model.Notifications;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Container;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Envelopes;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Video.Data;
using static Lantedor.Mobile.Video.Pages.Pages;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Action;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Workspace.Components.Envelopes;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.Components.Notifications {
    /// <summary>
    /// Displays a video associated with a notification.
    /// </summary>
    public class DisplayVideoEnvelope : ActionEnvelope, IVideoNotificationEnvelope {
        /// <summary>
        /// Reads the base Action as a DisplayEntityAction, yielding null for any other action type.
        /// </summary>
        private DisplayEntityAction SpecificAction => Action as DisplayEntityAction;

        public DisplayVideoEnvelope(IWorkspaceSecurityCenterClient scClient, IToastMessageService toastService,
            INavigationService navigationService, IEntity sourceEntity, Notification notification,
            DisplayEntityAction action) : base(scClient, toastService, navigationService, sourceEntity, notification,
            action) {
            AttachedEntities = action.Entities;
            // Two or more entities give the group icon; one or none give the single camera icon.
            bool hasMultipleEntities = SpecificAction.Entities.Count > 1;
            Icon = hasMultipleEntities ? Icons.CameraGroup : Icons.Camera;
        }

        public void PlayVideo() {
            // Opens the video even when an annotation message exists, unlike the default action.
            OnDisplayCameraCommandExecute(new NotificationActionContext(NavigationService, true));
        }

        protected override void ExecuteDefaultAction(NotificationActionContext actionContext) {
            // The ?. sends a null action down the camera path; any non-empty annotation shows the
            // message instead of the video.
            if (string.IsNullOrEmpty(SpecificAction?.AnnotationMessage)) {
                OnDisplayCameraCommandExecute(actionContext);
            } else {
                base.OnDisplayMessageCommandExecute(actionContext);
            }
        }

        /// <summary>
        /// Always shows the message, never the video, and returns true.
        /// </summary>
        protected override bool ExecuteMailboxActionInternal() {
            base.OnDisplayMessageCommandExecute(new NotificationActionContext(NavigationService, true));
            return true;
        }

        private async Task<List<CameraEntity>> GetCamerasAsync(List<Guid> entitiesToDevelop) {
            List<CameraEntity> cameras = new List<CameraEntity>();
            // Only the listed properties are requested; a null result leaves the returned list
            // empty instead of failing.
            List<Entity> entities = await WorkspaceSecurityCenterClient.GetEntitiesAsync<Entity>(entitiesToDevelop, "RunningState",
                "CameraSubType", "RecordingState", "ThumbnailId",
                "EncryptionEnabled");

            if (entities != null) {
                ICameraExtractorService cameraExtractorService = GetService<ICameraExtractorService>();
                IEnumerable<ICameraEntity> extractedCameras = await cameraExtractorService.ExtractCamerasAsync(entities);
                // OfType drops extracted cameras that are not CameraEntity instances, so the count
                // can be smaller than the number of ids given.
                cameras.AddRange(extractedCameras.OfType<CameraEntity>());
            }

            return cameras;
        }

        private T GetService<T>() {
            // The service comes from casting a new InstanceResolver<T>; nothing is cached in this
            // class.
            return (T)new InstanceResolver<T>();
        }

        /// <summary>
        /// Being async void, callers cannot await it or catch its exceptions, which is why every
        /// failure is handled in the catch below.
        /// </summary>
        private async void OnDisplayCameraCommandExecute(NotificationActionContext actionContext) {
            try {
                List<CameraEntity> cameras = await GetCamerasAsync(SpecificAction.Entities);

                bool hasPlaybackTime = SpecificAction.PlaybackTime.HasValue;
                // Without a PlaybackTime the player starts live; with one, IsLive is false and
                // Time is set to that value. IsPlaying is true either way.
                VideoPlaybackState videoPlaybackState = new VideoPlaybackState {
                    IsLive = !hasPlaybackTime,
                    IsPlaying = true
                };

                if (hasPlaybackTime) {
                    videoPlaybackState.Time = SpecificAction.PlaybackTime.Value;
                }

                // Exactly one camera opens the single player by id; zero or several cameras go to
                // the multi-video page titled with the notification source name.
                if (cameras.Count == 1) {
                    VideoPlayer.Parameters pageParameters = new VideoPlayer.Parameters {
                        CameraId = cameras[0].Id,
                        VideoPlaybackState = videoPlaybackState
                    };

                    await actionContext.NavigationService.NavigateAsync(VideoPlayer.Id,
                        pageParameters, true);
                } else {
                    MultiVideoPlayer.Parameters pageParameters = new MultiVideoPlayer.Parameters {
                        Entities = cameras.Cast<Entity>().ToList(),
                        ShowEntityName = true,
                        Title = SourceName,
                        VideoPlaybackState = videoPlaybackState
                    };

                    await actionContext.NavigationService.NavigateAsync(MultiVideoPlayer.Id,
                        pageParameters, true);
                }
            } catch (Exception ex) {
                const string error = "Unable to display camera(s)";
                Application.Current.Trace(error, ex);

                // The user sees a generic page-opening error, while the exception detail goes only
                // to the trace.
                ToastService.DisplayShortToast(ResourcesProvider.GetString("STR_ERROR_OPEN_PAGE"));
            }
        }
    }

    /// <summary>
    /// This class create the envelopes when a notification pass in the pipe.
    /// </summary>
    /// <seealso cref="IActionEnvelopeBuilder" />
    internal class DisplayVideoEnvelopeBuilder : IActionEnvelopeBuilder {
        public DisplayVideoEnvelopeBuilder() {
            IsEnabled = true;
        }

        public int Priority => 1;

        public Guid UniqueId => new Guid("{4FA9A0DE-5488-46BE-95E1-FCF282BC106D}");

        public bool IsEnabled { get; set; }

        #region ActionEnvelopeBuilder OverrideMethods

        /// <summary>
        /// Returns an already completed task: one envelope for a DisplayEntityAction, an empty list
        /// for every other action type.
        /// </summary>
        public Task<List<INotificationEnvelope>> CreateEnvelopesAsync(IWorkspaceSecurityCenterClient scClient,
            IToastMessageService toastService, INavigationService navigationService, IEntity sourceEntity,
            Notification notification, ActionBase action) {
            List<INotificationEnvelope> envelopes = new List<INotificationEnvelope>();
            if (action is DisplayEntityAction actionSpecificAction) {
                envelopes.Add(new DisplayVideoEnvelope(scClient, toastService, navigationService, sourceEntity,
                    notification, actionSpecificAction));
            }

            return Task.FromResult(envelopes);
        }

        #endregion

        public void Dispose() { }
    }
}
