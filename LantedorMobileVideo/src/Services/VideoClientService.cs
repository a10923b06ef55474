/*
 * Keeps a pool of video clients, each keyed by camera, stream usage, quality and frame rate, and
 * builds, reuses or destroys them in answer to events from the event aggregator. A build reuses an
 * inactive pooled client with the same id, or creates and sets up a new streamer, then publishes a
 * response holding either the client or the exception. A delayed kill marks the client released
 * and leaves it to a 5-second timer, which destroys it once it has been idle for more than 30
 * seconds. An immediate kill, a delayed kill while not logged on, or a server teardown removes the
 * client and destroys it at once. Changes to the pool set are made under a one-slot semaphore, and
 * in the kill and timer paths stopping and disposing a client runs after the semaphore is let go.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Media.Gateway.Client.Common;
using Lantedor.Media.Gateway.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Args;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Mobile.Client;
using Lantedor.Mobile.Client.Video;
using Lantedor.Mobile.UI.Core.Video;
using Lantedor.Mobile.Video.BroadcastEvents;
using Lantedor.Mobile.Video.Data;
using Lantedor.Mobile.Video.Extensions;
using Lantedor.Mobile.Video.Interfaces;
using Xamarin.Forms;
using Lantedor.Mobile.Core.Container;

namespace Lantedor.Mobile.Video.Services
{
    internal class VideoClientService : IVideoClientService
    {
        /// <summary>
        /// Checks released clients every 5000 ms. It stays disabled until a client is queued for
        /// release, and a tick turns it off again once the pool is empty.
        /// </summary>
        private readonly System.Timers.Timer _clientReleaseTimer = new System.Timers.Timer(5000);
        /// <summary>
        /// Holds both active clients and released ones kept for reuse. Entries compare equal by
        /// their PlayerId only.
        /// </summary>
        private readonly HashSet<VideoClientInfo> _videoClients = new HashSet<VideoClientInfo>();
        /// <summary>
        /// One-slot lock guarding changes to _videoClients across the async event handlers and the
        /// timer callback, which can run at the same time.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// A released client is destroyed by the timer once it has been released for longer than
        /// this. With the 5-second timer, a client released at t=0 is removed on the first tick
        /// after t=30 s, so at most about 35 s later.
        /// </summary>
        private readonly TimeSpan _videoKeepAliveThreshold = TimeSpan.FromSeconds(30);
        private readonly IConnectivityService _connectivityService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;

        /// <summary>
        /// Counts only entries whose IsActive is true, so released clients waiting for reuse are
        /// not counted. It reads the set without taking the semaphore.
        /// </summary>
        public int ActiveVideoClientsCount => _videoClients.Where(x => x.IsActive).Count();


        public VideoClientService(IWorkspaceSecurityCenterClient client, IConnectivityService connectivityService, IEventAggregator eventAggregator)
        {
            _connectivityService = connectivityService;

            _clientReleaseTimer.Enabled = false;
            _clientReleaseTimer.Elapsed += OnClientReleaseTimerElapsed;
            _workspaceSecurityCenterClient = client;

            _eventAggregator = eventAggregator;
            // These two events drive the service, and build results are published back as
            // VideoClientBuiltResponseEvent.
            _eventAggregator.GetEvent<VideoClientBuildRequestEvent>().Subscribe(OnVideoClientBuildRequest);
            _eventAggregator.GetEvent<VideoClientKillRequestEvent>().Subscribe(OnVideoClientKillRequest);
        }

        /// <summary>
        /// True when the pool holds a released, inactive client with this id, meaning a build for
        /// the id would reuse it. It is read without the semaphore, so the answer can change before
        /// a build runs.
        /// </summary>
        public bool IsClientAvailable(PlayerId videoClientId)
        {
            return _videoClients.Any(x => (x.Id.Equals(videoClientId)
                                      && !x.IsActive));
        }

        /// <summary>
        /// Returns a pooled client or a new one for the id, all under the semaphore. An inactive
        /// entry with an equal id is reactivated and returned as is. Active entries are never
        /// handed out, so a second request for a busy id builds another client. A setup failure is
        /// rethrown to the caller after the new client has been scheduled for release.
        /// </summary>
        private async Task<IVideoClient> GetClientAsync(
            PlayerId videoClientId,
            IList<VideoCompression> supportedFormats)
        {
            IVideoClient client = null;

            await _semaphore.WaitAsync();
            try
            {
                VideoClientInfo clientInfo = _videoClients.FirstOrDefault(x => x.Id.Equals(videoClientId) && !x.IsActive);
                if (clientInfo != null)
                {
                    // Activate clears ReleaseTime, so the release timer no longer treats this
                    // client as expiring.
                    clientInfo.Activate();
                    client = clientInfo.Client;
                }
                else
                {
                    // The injected security center client is cast to MobileClient, so any other
                    // implementation makes this cast throw InvalidCastException.
                    Lantedor.Mobile.Client.Video.MobileTransportClient mobileTransportClient
                        = new Lantedor.Mobile.Client.Video.MobileTransportClient((MobileClient)_workspaceSecurityCenterClient);

                    Guid camera = videoClientId.Camera;
                    // A missing stream usage becomes the enum's default here. The pool entry's id
                    // is rebuilt from these values rather than copied from videoClientId.
                    StreamUsage streamUsage = videoClientId.StreamUsage.GetValueOrDefault();
                    VideoQuality quality = videoClientId.Quality;
                    double frameRate = videoClientId.FrameRate;

                    var streamer = new VideoStreamer(mobileTransportClient, supportedFormats.ToVideoFormats().ToList(), streamUsage, quality);
                    var stream = streamer.BuildStreamRequest(camera, streamUsage, requestedFps: frameRate);
                    client = streamer;
                    // With TeardownCallback set, a teardown received by this client removes it
                    // from the pool and destroys it through ReleaseClientAsync.
                    clientInfo = new VideoClientInfo(client, camera, streamUsage, quality, frameRate)
                    {
                        TeardownCallback = async () => await ReleaseClientAsync(client)
                    };
                    // The client is registered before SetupAsync, so if the setup fails the
                    // release path below can find it in the pool.
                    _videoClients.Add(clientInfo);

                    try
                    {
                        await streamer.SetupAsync(stream);
                    }
                    catch (Exception ex)
                    {
                        Application.Current.Trace("Failed to initializing new client (prepare)", ex);
                        // This runs fire-and-forget. ReleaseClientAsync waits on the semaphore
                        // this method still holds, so it only proceeds after the finally block
                        // below releases it.
                        ReleaseClientAsync(client).OnException(exc => Application.Current.Trace("Exception while releasing video client", exc))
                                                          .FireAndForget();
                        throw; //used to display msg
                    }
                }
            }
            finally
            {
                _semaphore.Release();
            }

            return client;
        }

        /// <summary>
        /// Handles a delayed kill. While the logon state is LoggedOn or ReloggedOn, the client
        /// stays in the pool, marked released with the current time, and the timer is enabled to
        /// expire it. Otherwise it is removed here and destroyed after the semaphore is released. A
        /// client not found in the pool is ignored.
        /// </summary>
        private async Task QueueClientForReleaseAsync(IVideoClient client)
        {
            bool destroyClient = false;

            await _semaphore.WaitAsync();
            VideoClientInfo clientInfo;
            try
            {
                clientInfo = _videoClients.FirstOrDefault(x => x.Client.Equals(client));
                if (clientInfo != null)
                {
                    if (_workspaceSecurityCenterClient.CurrentLogonState == LogonState.LoggedOn || _workspaceSecurityCenterClient.CurrentLogonState == LogonState.ReloggedOn)
                    {
                        clientInfo.Release();
                        // Only a timer tick that finds the pool empty switches the timer off
                        // again.
                        _clientReleaseTimer.Enabled = true;
                    }
                    else
                    {
                        destroyClient = true;
                        // Since this client will be destroyed, no need to keep the reference.
                        _videoClients.Remove(clientInfo);
                    }
                }
            }
            finally
            {
                _semaphore.Release();
            }

            if (destroyClient)
            {
                //No need to wait that videoclient are destroyed
                DestroyClientAsync(clientInfo).OnException(exc => Application.Current.Trace("Exception while destroying video clients on QueueClientForRelease", exc))
                                              .FireAndForget();
            }
        }

        /// <summary>
        /// Handles immediate kills and teardowns. It removes the client from the pool under the
        /// semaphore, then destroys it without awaiting. A client not in the pool is not destroyed,
        /// so a second call for the same client does nothing.
        /// </summary>
        private async Task ReleaseClientAsync(IVideoClient client)
        {
            await _semaphore.WaitAsync();
            VideoClientInfo clientInfo;
            try
            {
                clientInfo = _videoClients.FirstOrDefault(x => x.Client.Equals(client));
                _videoClients.Remove(clientInfo);
            }
            finally
            {
                _semaphore.Release();
            }

            // Dispose the client for all the other video stream types
            if (clientInfo != null)
            {
                //No need to wait that videoclient are destroyed
                DestroyClientAsync(clientInfo).OnException(exc => Application.Current.Trace("Exception while destroying video clients on ReleaseClient", exc))
                                              .FireAndForget();
            }
        }

        /// <summary>
        /// Release first marks the entry inactive with a release time. The stop is then awaited
        /// with its failures traced, and the client is disposed. This method touches neither the
        /// pool nor the semaphore, so callers remove the entry themselves.
        /// </summary>
        private async Task DestroyClientAsync(VideoClientInfo clientInfo)
        {
            clientInfo.Release();
            await clientInfo.Client.StopAsync().OnException(e =>
            {
                Application.Current.Trace("An exception occurred while stopping the player", e);
            });
            clientInfo.Client.Dispose();
        }

        /// <summary>
        /// On each tick, under the semaphore, removes every entry whose ReleaseTime is set and
        /// older than the keep-alive threshold. It stops the timer when no entries remain at all,
        /// active ones included. Entries cleared by a teardown have no ReleaseTime and are skipped.
        /// The removed clients are destroyed together after the semaphore is released, without
        /// awaiting them.
        /// </summary>
        private async void OnClientReleaseTimerElapsed(object sender, ElapsedEventArgs e)
        {
            List<VideoClientInfo> clientsToRemove = new List<VideoClientInfo>();
            try
            {
                await _semaphore.WaitAsync();
                clientsToRemove = _videoClients.Where(clientInfo => clientInfo.ReleaseTime != null && (DateTime.Now - clientInfo.ReleaseTime) > _videoKeepAliveThreshold)
                                               .ToList();

                foreach (VideoClientInfo clientInfo in clientsToRemove)
                {
                    _videoClients.Remove(clientInfo);
                }

                if (!_videoClients.Any())
                {
                    _clientReleaseTimer.Enabled = false;
                }
            }
            finally
            {
                _semaphore.Release();
            }

            IEnumerable<Task> destroyVideoClientTasks = clientsToRemove?.ToList()
                                                                       .Select(clientInfo => DestroyClientAsync(clientInfo));
            // No need to wait all the videoclients to be destroyed
            Task.WhenAll(destroyVideoClientTasks).OnException(exc => Application.Current.Trace("Exception while destroying video clients on timer elapsed", exc)).FireAndForget();
        }

        /// <summary>
        /// KillImmediatly removes and destroys the client at once. Otherwise
        /// QueueClientForReleaseAsync may keep it for reuse.
        /// </summary>
        private async void OnVideoClientKillRequest(VideoClientKillRequestPayload killRequestPayload)
        {
            if (killRequestPayload.KillImmediatly)
            {
                await ReleaseClientAsync(killRequestPayload.VideoClient);
            }
            else
            {
                await QueueClientForReleaseAsync(killRequestPayload.VideoClient);
            }
        }

        /// <summary>
        /// Publishes one response per request. It holds either the built client with a null
        /// exception, or a null client with the exception thrown by GetClientAsync, and carries the
        /// request's ContextId back.
        /// </summary>
        private async void OnVideoClientBuildRequest(VideoClientBuildRequestPayload buildRequestPayload)
        {
            IVideoClient videoClient = null;
            Exception buildException = null;
            try
            {
                videoClient = await GetClientAsync(buildRequestPayload.BuildParameters, buildRequestPayload.SupportedFormats);
            }
            catch (Exception e)
            {
                buildException = e;
            }
            _eventAggregator.GetEvent<VideoClientBuiltResponseEvent>().Publish(new VideoClientBuiltResponsePayload
            {
                VideoClient = videoClient,
                ContextId =  buildRequestPayload.ContextId,
                BuildException = buildException
            });
        }

        /// <summary>
        /// Unhooks and disposes the timer and disposes the connectivity service. Then, under the
        /// semaphore, it stops and disposes every pooled client synchronously, active ones
        /// included, before disposing the semaphore. The entries themselves stay in the set.
        /// </summary>
        public void Dispose()
        {
            if (_clientReleaseTimer != null)
            {
                _clientReleaseTimer.Elapsed -= OnClientReleaseTimerElapsed;
                _clientReleaseTimer.Dispose();
            }

            _connectivityService.Dispose();
            try
            {
                // ReSharper disable once MethodSupportsCancellation
                _semaphore.Wait();

                foreach (VideoClientInfo clientInfo in _videoClients)
                {
                    DestroyClientAsync(clientInfo).GetAwaiter().GetResult();
                }

            }
            finally
            {
                _semaphore.Release();
            }

            _semaphore?.Dispose();
        }

        #region VideoClientInfo

        /// <summary>
        /// A pool entry pairing a client with its id, active flag and release time. New entries
        /// start active. A teardown from the client unsubscribes the handler and runs
        /// TeardownCallback, so this happens once per entry.
        /// </summary>
        private sealed class VideoClientInfo : IEquatable<VideoClientInfo>
        {
            public VideoClientInfo(
                IVideoClient client,
                Guid camera,
                StreamUsage usage,
                VideoQuality quality,
                double frameRate)
            {
                Client = client;
                Camera = camera;
                Usage = usage;
                // Equality between entries uses this id, built from the values passed to the
                // constructor.
                Id = new PlayerId(camera, usage, quality, frameRate);

                client.TeardownReceived += OnClientTeardownReceived;

                Activate();
            }

            public Guid Camera { get; }

            public IVideoClient Client { get; }

            public PlayerId Id { get; }

            internal Func<Task> TeardownCallback { get; set; }

            public bool IsActive { get; private set; }

            public DateTime? ReleaseTime { get; private set; }

            public StreamUsage Usage { get; }

            public void Activate()
            {
                IsActive = true;
                ReleaseTime = null;
            }

            /// <summary>
            /// Compares ids only, so entries wrapping different client objects with the same id
            /// count as equal.
            /// </summary>
            public bool Equals(VideoClientInfo other)
            {
                return other != null && Id.Equals(other.Id);
            }

            public void Release()
            {
                IsActive = false;
                ReleaseTime = DateTime.Now;
            }

            private void OnClientTeardownReceived(object sender, EventArgs e)
            {
                Client.TeardownReceived -= OnClientTeardownReceived;

                // A null ReleaseTime keeps the release timer from picking this entry, so it leaves
                // the pool through TeardownCallback instead.
                ReleaseTime = null;
                IsActive = false;

                TeardownCallback?.Invoke().OnException(exc =>
                    Application.Current.Trace("Error on video client teardown", exc))
                    .FireAndForget();
            }
        }

        #endregion
    }
}
