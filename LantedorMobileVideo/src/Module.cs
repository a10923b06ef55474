/*
 * Registers the video module's services, feed behaviors, widget builders and pages with the
 * workspace container, then runs its startup work. RegisterTypes runs first and maps each
 * interface to its implementation, so anything resolved later, in OnInitialized or by the pages
 * and behaviors, must be listed there. OnInitialized resolves the thumbnail service and calls Init
 * on it. It then hands the DryIoc container to QrCodeHandler, which keeps it and later resolves
 * navigation from it when a code is scanned. The live streaming page is added only if the feature
 * manager reports its feature as enabled at registration time.
 */
using static Lantedor.Mobile.Interfaces.Pages;
using Lantedor.Mobile.Video.Services;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Core.Container;
using Lantedor.Mobile.Interface.Configuration;
using Lantedor.Mobile.Interfaces;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Video.Components;
using Lantedor.Mobile.Video.Components.Notifications;
using Lantedor.Mobile.Video.Components.Widgets;
using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Mobile.Video.Interfaces.Models;
using Lantedor.Mobile.Video.Models;
using Lantedor.Mobile.Video.Pages.Views;
using Lantedor.Mobile.Video.VideoClientImplementations;
using Lantedor.Mobile.Video.VideoFeedBehaviors;
using Lantedor.Mobile.Windows.Controls.Tiles;
using Lantedor.Workspace;
using Lantedor.Workspace.Attributes;
using Lantedor.Workspace.Modules;
using Prism.DryIoc;
using ThumbnailManager = Lantedor.Mobile.Windows.Controls.Services.ThumbnailManager;
using IThumbnailManager = Lantedor.Mobile.Windows.Controls.Services.IThumbnailManager;

namespace Lantedor.Mobile.Video
{
    /// <summary>
    /// Module representing the video functionality.
    /// </summary>
    [Licensable("VideoEnabled")]
    public sealed class Module : WorkspaceModuleBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Module"/> class.
        /// </summary>
        /// <param name="workspace">The workspace.</param>
        /// <param name="scClient">The SecurityCenter client</param>
        public Module(IWorkspace workspace, IWorkspaceSecurityCenterClient scClient) : base(workspace, scClient)
        {
        }

        /// <summary>
        /// Registers the types.
        /// </summary>
        protected override void RegisterTypes()
        {
            // Services registration
            RegisterSingletonService<IThumbnailService, ThumbnailService>();
            // The ThumbnailManager and IThumbnailManager aliases at the top tie these two names to
            // the controls services namespace. Like the thumbnail service above, they use the
            // singleton helper rather than RegisterService.
            RegisterSingletonService<IThumbnailManager, ThumbnailManager>();
            RegisterService<IVideoStreamAvailabilityService, VideoStreamAvailabilityService>();

            RegisterService<ICameraPresenterService, CameraPresenterService>();
            RegisterService<IVideoFeedFactory, VideoFeedFactory>();

            // These three behaviors are registered under their own concrete types and not under an
            // interface, so they can only be resolved by class.
            RegisterService<VideoFeedConnectionTrailBehavior, VideoFeedConnectionTrailBehavior>();
            RegisterService<VideoFeedPlaybackControllerBehavior, VideoFeedPlaybackControllerBehavior>();
            RegisterService<VideoFeedErrorHandlingBehavior, VideoFeedErrorHandlingBehavior>();
            RegisterService<ISupportedVideoStreamService, SupportedVideoStreamService>();

            RegisterService<ICameraTileModel, CameraTileModel>();
            RegisterService<IVideoPlayerModel, VideoPlayerModel>();
            RegisterService<ITimelineModel, TimelineModel>();
            RegisterService<IVideoPlayerControlsModel, VideoPlayerControlsModel>();
            RegisterService<IPtzControlModel, PtzControlModel>();

            RegisterService<IVideoClientStreamImp, VideoClientStreamImp>();
            RegisterService<IVideoClientStreamInfoImp, VideoClientVideoStreamInfoImp>();
            RegisterService<IVideoClientTaskSynchronizer, VideoClientTaskSynchronizer>();
            RegisterService<IVideoClientStreamSelectorImp, VideoClientStreamSelectorImp>();
            RegisterService<IVideoClientTimeControlImp, VideoClientTimeControlImp>();
            RegisterService<IVideoClientTimelineEventsSourceImp, VideoClientTimelineEventsSourceImp>();
            RegisterService<IVideoClientPTZControlImp, VideoClientPTZControlImp>();

            // Builder registration
            RegisterComponent<VideoWidgetBuilder>();
            // Builders go through RegisterComponent rather than an interface-to-type mapping, so
            // each is registered by its class alone.
            RegisterComponent<CameraTileViewBuilder>();
            RegisterComponent<AreaTileViewBuilder>();
            RegisterComponent<DisplayVideoEnvelopeBuilder>();
            RegisterComponent<SequenceWidgetBuilder>();
            RegisterComponent<TileLayoutWidgetBuilder>();
            RegisterComponent<CompositeWidgetBuilder>();

            // Page registration
            RegisterPageDescriptor(new Pages.CameraEventsReportPageDescriptor(PageContexts.MainMenu));
            // The bookmark page is keyed by a literal GUID string. The other pages take their key
            // from the Id of their Pages definition.
            RegisterPage<AddBookmarkPage>("{3F21D564-1676-40C6-904E-02AB5BE422AD}");
            RegisterPage<VideoPlayerPage>(Pages.Pages.VideoPlayer.Id);
            RegisterPage<CameraEventsReportFilterPage>(Pages.Pages.CameraEventsReportFilter.Id);
            RegisterPage<MultiVideoPlayerPage>(Pages.Pages.MultiVideoPlayer.Id);
            RegisterPage<TimeSelectorPage>(Pages.Pages.TimeSelector.Id);
            // The feature is checked only once, while types are registered. If it is off at that
            // moment, LiveStreamPage is not registered, and turning the feature on later does not
            // add it here.
            if (WorkspaceSecurityCenterClient.FeatureManager.IsEnabled(KnownFeatures.MobileVideoStreamingId))
            {
                RegisterPage<LiveStreamPage>(LiveStreaming.Id);
            }

            // Service registration
            RegisterAndInstanciateSingletonService<IVideoWatermarkService, VideoWatermarkService>();
            // Both singleton services are registered with the instantiating helper after every
            // page and component has been registered.
            RegisterAndInstanciateSingletonService<IVideoClientService, VideoClientService>();
        }

        /// <inheritdoc />
        protected override void OnInitialized()
        {
            // This runs after RegisterTypes has mapped IThumbnailService, so the lookup finds
            // ThumbnailService, and Init is called on it before the QR handler is set up.
            var thumbnailService = GetService<IThumbnailService>();
            thumbnailService.Init();
            // QrCodeHandler stores this container in a static field and resolves the QR scanning
            // and navigation services from it. If no QR scanning service is registered, it returns
            // without hooking any command.
            QrCodeHandler.Initialize(ContainerRegistry.GetContainer());
        }
    }
}
