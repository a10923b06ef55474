/*
 * Presents all feeds of the current page as one recorder by combining each feed's
 * VideoFeedRecordingBehavior. The two state properties are true when any current feed reports
 * true. Start and stop run together on every current feed that can manually record, and failures
 * are traced instead of thrown. Through the base hooks it listens to each current feed's change
 * events and raises its own events with the recomputed combined values. When the page changes or
 * pages are set, it raises both events again on the main thread.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Mobile.Video.VideoFeedBehaviors;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.MultiVideoFeedBehaviors
{
    public class MultiVideoFeedRecordingBehavior : MultiVideoFeedBehaviorBase, IVideoRecorder
    {
        #region Properties

        public bool CanManuallyRecord
        {
            // Any over an empty page gives false; e.g. feeds with false and true give true.
            get => 
                CurrentVideoFeeds?.Any(  videoFeed => videoFeed.GetBehavior<VideoFeedRecordingBehavior>().CanManuallyRecord) ?? false;
        }

        public bool IsRecording
        {
            get => CurrentVideoFeeds?.Any( videoFeed => videoFeed.GetBehavior<VideoFeedRecordingBehavior>().IsRecording) ?? false;
        }

        #endregion

        #region Events

        public event EventHandler<bool> IsRecordingChanged;
        public event EventHandler<bool> CanManuallyRecordChanged;

        #endregion
        
        #region Public methods

        public async Task StartRecordingAsync()
        {
            // ToList fixes the feed set when the call is made; feeds that cannot manually record
            // get a completed task and are skipped.
            var startRecordingTasks = CurrentVideoFeeds.ToList().Select(videoFeed =>
            {
                if (videoFeed.GetBehavior<VideoFeedRecordingBehavior>().CanManuallyRecord)
                {
                    return videoFeed.GetBehavior<VideoFeedRecordingBehavior>().StartRecordingAsync();
                }
                return Task.CompletedTask;
            });
            
            try
            {
                // All tasks are awaited; a failure is traced and the method still completes
                // normally.
                await Task.WhenAll(startRecordingTasks);
            }
            catch (Exception exc)
            {
                Application.Current.Trace("Warning", "Exception while starting recording in multi video", exc,
                    methodName: nameof(StartRecordingAsync));
            }
        }

        public async Task StopRecordingAsync()
        {
            // As with starting, only feeds whose CanManuallyRecord is true at call time are asked
            // to stop.
            var stopRecordingTasks = CurrentVideoFeeds.ToList().Select(videoFeed =>
            {
                if (videoFeed.GetBehavior<VideoFeedRecordingBehavior>().CanManuallyRecord)
                {
                    return videoFeed.GetBehavior<VideoFeedRecordingBehavior>().StopRecordingAsync();
                }
                return Task.CompletedTask;
            });
            
            try
            {
                await Task.WhenAll(stopRecordingTasks);
            }
            catch (Exception exc)
            {
                Application.Current.Trace("Warning", "Exception while stopping recording in multi video", exc,
                    methodName: nameof(StopRecordingAsync));
            }
        }
        
        #endregion
        
        #region MultiVideoFeedBehaviorBase Implementation

        protected override Task OnCurrentPageChanged(int previousPage)
        {
            // The queued action reads the properties when it runs, so it reports the page current
            // at that moment.
            Device.BeginInvokeOnMainThread(() =>
            {
                CanManuallyRecordChanged?.Invoke(this, CanManuallyRecord);
                IsRecordingChanged?.Invoke(this, IsRecording);
            });
            return base.OnCurrentPageChanged(previousPage);
        }

        protected override void OnSetVideoFeedPages()
        {
            // Subscribes the new current page first, then announces its combined state.
            base.OnSetVideoFeedPages();
            
            Device.BeginInvokeOnMainThread(() =>
            {
                CanManuallyRecordChanged?.Invoke(this, CanManuallyRecord);
                IsRecordingChanged?.Invoke(this, IsRecording);
            });
        }

        protected override void SubscribeToVideoFeed(IVideoFeed? videoFeed)
        {
            base.SubscribeToVideoFeed(videoFeed);
            
            // The same handler methods are removed in UnsubscribeFromVideoFeed, which detaches
            // them cleanly.
            videoFeed.GetBehavior<VideoFeedRecordingBehavior>().IsRecordingChanged += OnIsRecordingChanged;
            videoFeed.GetBehavior<VideoFeedRecordingBehavior>().CanManuallyRecordChanged += OnCanManuallyRecordChanged;
        }

        protected override void UnsubscribeFromVideoFeed(IVideoFeed? videoFeed)
        {
            base.UnsubscribeFromVideoFeed(videoFeed);
            
            videoFeed.GetBehavior<VideoFeedRecordingBehavior>().IsRecordingChanged -= OnIsRecordingChanged;
            videoFeed.GetBehavior<VideoFeedRecordingBehavior>().CanManuallyRecordChanged -= OnCanManuallyRecordChanged;
        }

        #endregion

        #region Event handlers
        
        /// <summary>
        /// The feed's own value is ignored and the combined value is recomputed, raised on whatever
        /// thread the feed used.
        /// </summary>
        private void OnCanManuallyRecordChanged(object sender, bool canManuallyRecord)
        {
            CanManuallyRecordChanged?.Invoke(this, CanManuallyRecord);
        }
        
        private void OnIsRecordingChanged(object sender, bool isRecording)
        {
            // E.g. one feed stops while another still records: the event carries true.
            IsRecordingChanged?.Invoke(this, IsRecording);
        }
        #endregion
    }
}
