/*
 * Builds a video feed for a source and a monitoring context. It picks the behaviors to attach, a
 * frame-rate cap and a stream selection strategy for that context, then sets the source and, for
 * some contexts, starts loading it. The cap used by the multi-feed contexts is read again from the
 * security center's advanced settings on every call.
 */
using System;
using System.Collections.Generic;
using Lantedor.Mobile.Core.Container;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Video.BroadcastEvents;
using Lantedor.Mobile.Video.Data;
using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Mobile.Core.Behaviors;
using Lantedor.Mobile.Core;
using Prism.Events;
using Xamarin.Forms;
using Lantedor.Mobile.Video.VideoFeedBehaviors;

namespace Lantedor.Mobile.Video.Services
{
    internal class VideoFeedFactory : IVideoFeedFactory
    {
        /// <summary>
        /// Cap used by the Single context and by any context value not listed in the switch.
        /// </summary>
        private const double SingleVideoFrameRateLock = 30;
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private readonly IContainerExtension _container;

        /// <summary>
        /// Starts at 10 and is overwritten by the MultiVideoFrameRateLock advanced setting whenever
        /// that setting is present. If the setting later disappears, the last value read stays in
        /// use.
        /// </summary>
        private double _multiVideoFrameRateLock = 10;
        /// <summary>
        /// Behaviors every feed gets, resolved from the container in this order. Some contexts
        /// append the recording behavior after them.
        /// </summary>
        private IList<Type> _videoFeedBaseBehaviorTypes = new List<Type>{
            typeof(VideoFeedPlaybackControllerBehavior),
            typeof(VideoFeedErrorHandlingBehavior),
            typeof(VideoFeedConnectionTrailBehavior)
        };

        public VideoFeedFactory(IContainerExtension container, IWorkspaceSecurityCenterClient workspaceSecurityCenterClient)
        {
            _container = container;
            _workspaceSecurityCenterClient = workspaceSecurityCenterClient;
        }

        public IVideoFeed Create(Guid sourceId, VideoMonitoringContext monitoringContext)
        {
            InitializeFrameRateLock();

            var videoFeed = new VideoFeed();
            // This is a copy, so appending the recording behavior for one feed never changes the
            // shared base list.
            List<Type> behaviorTypesForMonitorContext = new List<Type>(_videoFeedBaseBehaviorTypes);
            bool wantsLoad;
            double maxFrameRate;
            VideoStreamSelectionStrategy selectionStrategy;
            // Drawer and MultiVideo feeds are not loaded here and use the lowest stream at the
            // multi-video cap, and only MultiVideo of these two adds recording. PictureInPicture
            // loads but stays on the lowest stream at the multi-video cap. Single and any other
            // value load with automatic selection at 30 fps, and only Single adds recording.
            switch (monitoringContext)
            {
                case VideoMonitoringContext.Drawer:
                    wantsLoad = false;
                    maxFrameRate = _multiVideoFrameRateLock;
                    selectionStrategy = VideoStreamSelectionStrategy.Lowest;
                    break;
                case VideoMonitoringContext.MultiVideo:
                    wantsLoad = false;
                    maxFrameRate = _multiVideoFrameRateLock;
                    selectionStrategy = VideoStreamSelectionStrategy.Lowest;
                    behaviorTypesForMonitorContext.Add(typeof(VideoFeedRecordingBehavior));
                    break;
                case VideoMonitoringContext.Single:
                    wantsLoad = true;
                    maxFrameRate = SingleVideoFrameRateLock;
                    selectionStrategy = VideoStreamSelectionStrategy.Automatic;
                    behaviorTypesForMonitorContext.Add(typeof(VideoFeedRecordingBehavior));
                    break;
                case VideoMonitoringContext.PictureInPicture:
                    wantsLoad = true;
                    maxFrameRate = _multiVideoFrameRateLock;
                    selectionStrategy = VideoStreamSelectionStrategy.Lowest;
                    break;
                default:
                    wantsLoad = true;
                    maxFrameRate = SingleVideoFrameRateLock;
                    selectionStrategy = VideoStreamSelectionStrategy.Automatic;
                    break;
            }

            PopulateVideoFeedWithBehaviors(videoFeed, behaviorTypesForMonitorContext);
            videoFeed.SelectStreamBasedOn(selectionStrategy, maxFrameRate);
            videoFeed.SetVideoSource(sourceId);

            if (wantsLoad)
            {
                // Loading is not awaited, so the feed is returned before it finishes, and failures
                // are only traced.
                videoFeed.LoadVideoSourceAsync()
                    .OnException(ex => Application.Current.Trace("Exception while trying to load videofeed", ex))
                    .FireAndForget();
            }

            return videoFeed;
        }

        /// <summary>
        /// Read on every Create, so a changed advanced setting applies to feeds created afterwards.
        /// </summary>
        private void InitializeFrameRateLock()
        {
            if (_workspaceSecurityCenterClient.AdvancedSettings.TryGetValue("MultiVideoFrameRateLock", out double frameRateLock))
            {
                _multiVideoFrameRateLock = frameRateLock;
            }
        }

        private void PopulateVideoFeedWithBehaviors(IVideoFeed videoFeed, IList<Type> videoFeedBehaviorTypes)
        {
            foreach (Type behaviorType in videoFeedBehaviorTypes)
            {
                // The container's registrations decide whether each resolved behavior is a new or
                // a shared instance. The cast uses as, which gives null for a type that is not a
                // BehaviorBase<IVideoFeed>.
                var behavior = _container.Resolve(behaviorType) as BehaviorBase<IVideoFeed>;
                videoFeed.AddBehavior(behavior);
            }
        }
    }
}
