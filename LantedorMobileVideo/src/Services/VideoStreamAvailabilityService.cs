/*
 * Decides whether video may stream by combining two flags. The connectivity flag is true on Wi-Fi,
 * or on cellular when cellular data is allowed in the persistent settings. The security center
 * flag is true only when the logon state is LoggedOn or ReloggedOn. Settings updates, connectivity
 * changes and logon changes each refresh one or both flags and then call UpdateCanStream, which
 * raises StreamAvailabilityChanged with a reason only when the combined value differs from the
 * last one reported. A connectivity change that leaves streaming allowed also raises
 * ConnectivityModifiedButStillCanStream.
 */
using System;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Mobile.Windows.Controls.Helpers;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Sdk.Rest.Client.Client.Args;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Mobile.Core.Container;

namespace Lantedor.Mobile.Video.Services
{

    internal class VideoStreamAvailabilityService : IVideoStreamAvailabilityService
    {
        public bool CanStream => _connectivityAllowsVideo && _securityCenterAllowsVideo;
        public bool ConnectivityAllowsVideo => _connectivityAllowsVideo;
        public event EventHandler<VideoStreamAvailabilityChangedEventArgs> StreamAvailabilityChanged;
        public event EventHandler<ConnectivityModifiedEventArgs> ConnectivityModifiedButStillCanStream;

        private readonly IConnectivityService _connectivityService;
        private readonly IPersistentSettingsService _persistentSettingsService;
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        /// <summary>
        /// The last CanStream value reported, used so that StreamAvailabilityChanged is raised only
        /// on a real change.
        /// </summary>
        private bool _oldCanStream;
        /// <summary>
        /// Set when connectivity stops allowing video, so the following logon change updates its
        /// flag silently instead of being reported.
        /// </summary>
        private bool _skipNextLogonStateChanged;

        private bool _connectivityAllowsVideo;
        private bool _securityCenterAllowsVideo;

        public VideoStreamAvailabilityService(
            IWorkspaceSecurityCenterClient workspaceSecurityCenterClient,
            IConnectivityService connectivityService,
            IPersistentSettingsService persistentSettingsService)
        {
            _workspaceSecurityCenterClient = workspaceSecurityCenterClient;
            _workspaceSecurityCenterClient.LogonStateChanged += OnLogonStateChanged;

            _connectivityService = connectivityService;
            _connectivityService.ConnectivityModified += OnConnectivityModified;

            _persistentSettingsService = persistentSettingsService;
            persistentSettingsService.SettingsUpdated += OnSettingsUpdated;

            _connectivityAllowsVideo = _connectivityService.IsWifi
                                       || (_connectivityService.IsCellular && _persistentSettingsService.AllowCellularData);

            _securityCenterAllowsVideo = _workspaceSecurityCenterClient.CurrentLogonState == LogonState.LoggedOn
                                         || _workspaceSecurityCenterClient.CurrentLogonState == LogonState.ReloggedOn;

            // Starting from the current value means no event is raised until CanStream actually
            // flips.
            _oldCanStream = CanStream;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #region Event handlers

        private void OnSettingsUpdated(object sender, SettingsUpdatedEventArgs settingUpdateArg)
        {
            // Only the setting with this key is handled. Its new value is cast to bool, so it must
            // hold a boolean, and it is used directly instead of reading AllowCellularData back
            // from the settings service.
            if (settingUpdateArg.Update.Key == "61F3E6EB-E569-4956-B8A1-A2FE08C416D2")
            {
                _connectivityAllowsVideo = _connectivityService.IsWifi
                                           || (_connectivityService.IsCellular && (bool)settingUpdateArg.Update.Value);
                UpdateCanStream(VideoStreamAvailabilityChangedEvent.SettingsChanged);
            }
        }

        private void OnConnectivityModified(object sender, ConnectivityModifiedEventArgs connectivityModifiedEventArgs)
        {
             _connectivityAllowsVideo = connectivityModifiedEventArgs.IsWifi
                || (connectivityModifiedEventArgs.IsCellular && _persistentSettingsService.AllowCellularData);

            // Losing the network is expected to cause a logon state change next. That change is
            // skipped, so the reason reported stays "connectivity" and is not replaced by a logoff
            // reason. If that logon change never comes, the next unrelated one is still recorded
            // but not reported.
            _skipNextLogonStateChanged = !_connectivityAllowsVideo;
            // Example: Wi-Fi drops with cellular not allowed, CanStream goes from true to false,
            // and one event with ConnectivityDoesNotAllowVideo is raised. The LoggedOff that
            // follows only clears the logon flag. When Wi-Fi returns, the skip flag is reset and
            // CanStream stays false because of the logon flag. The later LoggedOn then raises the
            // event with the reason LoggedOn.
            if (_skipNextLogonStateChanged)
            {
                UpdateCanStream(VideoStreamAvailabilityChangedEvent.ConnectivityDoesNotAllowVideo);
            }
            else
            {
                UpdateCanStream(VideoStreamAvailabilityChangedEvent.ConnectivityAllowsVideo);
            }

            // Raised on every connectivity change that leaves streaming allowed, whether or not
            // availability itself changed.
            if (CanStream)
            {
                //We need this sens we still can, in case that will stop we will send 
                ConnectivityModifiedButStillCanStream?.Invoke(sender, connectivityModifiedEventArgs);
            }
        }

        private void OnLogonStateChanged(object sender, LogonStateChangedArgs logonStateArgs)
        {
            // The skipped change neither calls UpdateCanStream nor touches _oldCanStream, so the
            // next update compares against the value reported before it.
            if (_skipNextLogonStateChanged)
            {
                _skipNextLogonStateChanged = false;
                _securityCenterAllowsVideo = logonStateArgs.State == LogonState.LoggedOn
                                             || logonStateArgs.State == LogonState.ReloggedOn;
                return;
            }
            // Connectivity is recomputed from the services on each reported logon change, so both
            // flags reflect the current state when the change is reported.
            _connectivityAllowsVideo = _connectivityService.IsWifi
                || (_connectivityService.IsCellular && _persistentSettingsService.AllowCellularData);

            LogonState logonState = logonStateArgs.State;
            _securityCenterAllowsVideo = logonState == LogonState.LoggedOn || logonState == LogonState.ReloggedOn;

            // Any logon state not listed in the switch keeps this default reason.
            VideoStreamAvailabilityChangedEvent reason = VideoStreamAvailabilityChangedEvent.ConnectivityDoesNotAllowVideo;
            switch (logonState)
            {
                case LogonState.LoggedOn:
                    reason = VideoStreamAvailabilityChangedEvent.LoggedOn;
                    break;
                case LogonState.LoggedOff:
                    reason = VideoStreamAvailabilityChangedEvent.LoggedOff;
                    break;
                case LogonState.ReloggedOn:
                    reason = VideoStreamAvailabilityChangedEvent.ReloggedOn;
                    break;
                case LogonState.ReloggingOn:
                    reason = VideoStreamAvailabilityChangedEvent.ReloggingOn;
                    break;
            }

            UpdateCanStream(reason);
        }

        #endregion


        #region private methods

        /// <summary>
        /// The new value is stored before the event is raised, so a handler that triggers another
        /// update does not report the same change twice.
        /// </summary>
        private void UpdateCanStream(VideoStreamAvailabilityChangedEvent reason)
        {
            if (CanStream != _oldCanStream)
            {
                _oldCanStream = CanStream;
                StreamAvailabilityChanged?.Invoke(this,
                    new VideoStreamAvailabilityChangedEventArgs(CanStream, ConnectivityAllowsVideo, reason));
            }
        }

        #endregion

        #region IDisposable Support

        /// <summary>
        /// Unhooks all three event subscriptions and disposes the connectivity service. Nothing is
        /// done when disposing is false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_workspaceSecurityCenterClient != null)
                {
                    _workspaceSecurityCenterClient.LogonStateChanged -= OnLogonStateChanged;
                }

                _connectivityService.ConnectivityModified -= OnConnectivityModified;
                _connectivityService.Dispose();

                _persistentSettingsService.SettingsUpdated -= OnSettingsUpdated;
            }
        }

        #endregion
    }
}
