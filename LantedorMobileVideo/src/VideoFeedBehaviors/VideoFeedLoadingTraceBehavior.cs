/*
 * Attaching resets and starts a stopwatch and subscribes to the feed's IsLoadingChanged event.
 * Detaching removes that handler, cancels, disposes and clears the cancellation source, and resets
 * the stopwatch. Each attachment begins with a fresh token source and a zeroed stopwatch.
 */
using Lantedor.Mobile.Core.Behaviors;
using Lantedor.Mobile.Video.Interfaces;
using System.Diagnostics;
using System.Threading;
using Lantedor.Media.Gateway.Client.Common;

namespace Lantedor.Mobile.Video.VideoFeedBehaviors
{
    /// <summary>
    /// A behavior that times video loading, starting when it is attached to the video feed.
    /// </summary>
    public class VideoFeedLoadingTraceBehavior: BehaviorBase<IVideoFeed>
    {
        // Performance data
        private Stopwatch _videoLoadingStopWatch = new Stopwatch(); 
        private CancellationTokenSource _videoPerfCT;
        private StreamingConnectionStatus _lastErrorStatePerf;

        /// <inheritdoc />
        protected override void OnAttachTo(IVideoFeed videoFeed, bool fromActivation)
        {
            StartVideoLoadingStopWatch();
            videoFeed.IsLoadingChanged += TraceVideoLoadingPerf;
        }

        /// <inheritdoc />
        protected override void OnDetachFrom(IVideoFeed videoFeed, bool fromDeactivation)
        {
            videoFeed.IsLoadingChanged -= TraceVideoLoadingPerf;

            _videoPerfCT?.Cancel();
            _videoPerfCT?.Dispose();
            _videoPerfCT = null;

            _videoLoadingStopWatch?.Reset();
        }

        private void StartVideoLoadingStopWatch()
        {
            // Any earlier token source is cancelled and disposed before it is replaced, so at most
            // one exists per attachment.
            _videoPerfCT?.Cancel();
            _videoPerfCT?.Dispose();
            _videoPerfCT = new CancellationTokenSource();

            // Reset before Start, so each attachment measures from zero rather than adding to the
            // time from an earlier attach.
            _videoLoadingStopWatch.Reset();
            _videoLoadingStopWatch.Start();
        }

        private void TraceVideoLoadingPerf(object sender, bool isLoading)
        {
        }
    }
}
