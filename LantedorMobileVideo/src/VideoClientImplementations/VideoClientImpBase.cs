/*
 * Attaches an implementation to whichever video client gets built for its feed context, and
 * detaches it again. The constructor subscribes to build responses filtered by VideoFeedContextId,
 * so OnVideoClientBuilt sees only responses for this context. OnVideoClientBuilt swaps the current
 * client: it unhooks the old one, stores the new one and hooks teardown and mode-change events on
 * it. Derived classes react through virtual hooks for build errors, task exceptions, mode changes
 * and teardown. They run client work through ExecuteVideoClientTaskAsync, which passes it to the
 * assigned task synchronizer. Disposal unhooks the client and the synchronizer and turns later
 * build responses and tasks into no-ops.
 */
using System;
using System.Threading.Tasks;

using Lantedor.Media.Gateway.Client.Interfaces;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Video.BroadcastEvents;
using Lantedor.Mobile.Video.Interfaces;

namespace Lantedor.Mobile.Video.VideoClientImplementations
{
    abstract class VideoClientImpBase : IVideoClientImp
    {
        private IVideoClientTaskSynchronizer _videoClientTaskSynchronizer;

        protected IEventAggregator EventAggregator { get; private set; }
        protected bool IsDisposed { get; private set; }
        protected IVideoClient VideoClient { get; private set; }

        #region IVideoClientImp Implementation

        /// <summary>
        /// The exception handler moves with each assignment, so only the current synchronizer calls
        /// back into this instance, and assigning null just detaches it.
        /// </summary>
        public IVideoClientTaskSynchronizer VideoClientTaskSynchronizer
        {
            get => _videoClientTaskSynchronizer;
            set
            {
                if(_videoClientTaskSynchronizer != null)
                {
                    _videoClientTaskSynchronizer.VideoClientTaskExceptionThrown -= OnVideoClientTaskException;
                }

                _videoClientTaskSynchronizer = value;

                if(_videoClientTaskSynchronizer != null)
                {
                    _videoClientTaskSynchronizer.VideoClientTaskExceptionThrown += OnVideoClientTaskException;
                }
            }
        }

        public Guid VideoFeedContextId { get; set; }

        #endregion

        protected virtual void OnVideoClientBuildError(Exception buildException)
        { }

        protected virtual void OnVideoClientTaskException(object sender, Exception taskException)
        { }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected VideoClientImpBase(IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;
            // The filter runs for each published payload, so it compares against the
            // VideoFeedContextId value current at publish time, not at construction.
            EventAggregator.GetEvent<VideoClientBuiltResponseEvent>().Subscribe(OnVideoClientBuilt, Lantedor.Mobile.Core.Events.EventAggregator.CallOnPublisherThread, false,
                payload => payload.ContextId == VideoFeedContextId);
        }

        /// <summary>
        /// Build errors are reported before the client comparison, so a response that carries both
        /// an exception and the client already held still reaches OnVideoClientBuildError.
        /// </summary>
        private void OnVideoClientBuilt(VideoClientBuiltResponsePayload payload)
        {
            if (IsDisposed)
            {
                return;
            }

            var newVideoClient = payload.VideoClient;
            
            if(payload.BuildException != null)
                OnVideoClientBuildError(payload.BuildException);

            // Receiving the same client again returns here, so its events are not subscribed
            // twice.
            if (ReferenceEquals(VideoClient, newVideoClient))
            {
                return;
            }
            if (VideoClient != null)
            {
                UnsubscribeFromVideoClient(VideoClient);
            }
            
            // A null client in the payload leaves the instance with no client until a later
            // response supplies one.
            VideoClient = payload.VideoClient;
            if (VideoClient != null)
            {
                SubscribeToVideoClient(VideoClient);
            }
        }

        #region Disposal Pattern

        /// <summary>
        /// The IsDisposed guard makes repeated disposal do nothing. Assigning null to the property
        /// runs its setter, which removes the task exception handler.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (IsDisposed)
                return;

            if (isDisposing)
            {
                if(VideoClient != null)
                {
                    UnsubscribeFromVideoClient(VideoClient);
                }
                VideoClient = null;

                VideoClientTaskSynchronizer = null;
            }

            IsDisposed = true;
        }

        #endregion

        /// <summary>
        /// Work is dropped, not queued, once disposed. With no synchronizer assigned, the
        /// expression falls back to a completed task and the delegate is never invoked.
        /// </summary>
        protected async Task ExecuteVideoClientTaskAsync(Func<Task> videoClientTask)
        {
            if (IsDisposed)
            {
                return;
            }

            await (VideoClientTaskSynchronizer?.ExecuteAsync(videoClientTask) ?? Task.CompletedTask);
        }

        #region Event Hooking

        protected virtual void UnsubscribeFromVideoClient(IVideoClient videoClient)
        {
            videoClient.TeardownReceived -= OnVideoClientTeardown;
            videoClient.ModeChanged -= OnVideoClientModeChanged;
        }

        protected virtual void SubscribeToVideoClient(IVideoClient videoClient)
        {
            videoClient.TeardownReceived += OnVideoClientTeardown;
            videoClient.ModeChanged += OnVideoClientModeChanged;

            // Calling the hook once right after subscribing lets a derived class match the new
            // client's current mode without waiting for its first change.
            OnVideoClientModeChanged(this, null);
        }

        protected virtual void VideoClientTeardown(IVideoClient videoClient)
        {
        }

        protected virtual void OnVideoClientModeChanged()
        { }

        /// <summary>
        /// Hooks are removed before the derived teardown hook runs. The client is cleared even when
        /// none was held, so a later build response can attach a fresh one.
        /// </summary>
        private void OnVideoClientTeardown(object sender, EventArgs e)
        {
            if(VideoClient != null)
            {
                UnsubscribeFromVideoClient(VideoClient);
                VideoClientTeardown(VideoClient);
            }

            VideoClient = null;
        }

        private void OnVideoClientModeChanged(object sender, EventArgs e)
        {
            OnVideoClientModeChanged();
        }

        #endregion
    }
}
