using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Client.Model.Notifications;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Helpers;
using Lantedor.Mobile.Core.Notifications;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Envelopes;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;
using IDeviceService = Lantedor.Mobile.Core.Services.IDeviceService;
using Lantedor.Mobile.Client.Model;

namespace Lantedor.Mobile.Application.Services
{
    internal class NotificationService : INotificationService
    {
        private readonly IDeviceService _deviceService;
        private readonly IEnvelopeBuilderService _envelopeBuilderService;
        private readonly IEventAggregator _eventAggregator;
        private readonly ILocalNotificationService _localNotificationService;
        private readonly IMailboxService _mailboxService;
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _pageDialogService;
        private readonly IPushNotificationService _pushNotificationService;
        private readonly IToastMessageService _toastService;
        private readonly UserLoggedOffEvent _userLoggedOffEvent;
        private readonly Workspace.IWorkspace _workspace;
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private NotificationFloodGuard _notificationFloodGuard;

        public NotificationService(ILocalNotificationService localNotificationService,
                                   IWorkspaceSecurityCenterClient scClient,
                                   IPushNotificationService pushNotificationService,
                                   IToastMessageService toastService,
                                   INavigationService navigationService,
                                   Workspace.IWorkspace workspace,
                                   IPageDialogService pageDialogService,
                                   IDeviceService deviceService,
                                   IEventAggregator eventAggregator,
                                   IEnvelopeBuilderService envelopeBuilderService,
                                   IMailboxService mailboxService)
        {
            _deviceService = deviceService;
            _envelopeBuilderService = envelopeBuilderService;
            _toastService = toastService;
            _mailboxService = mailboxService;
            _navigationService = navigationService;
            _localNotificationService = localNotificationService;
            _workspaceSecurityCenterClient = scClient;
            _pageDialogService = pageDialogService;
            _pushNotificationService = pushNotificationService;
            _eventAggregator = eventAggregator;
            _workspace = workspace;

            if (_workspaceSecurityCenterClient != null)
            {
                _workspaceSecurityCenterClient.NotificationReceived += OnNotificationReceived;
                _workspaceSecurityCenterClient.Disconnected += OnWorkspaceSecurityCenterClientDisconnected;
            }

            if (_workspace != null)
            {
                _workspace.ModulesLoaded += OnWorkspaceModulesLoaded;
            }

            if (_pushNotificationService != null)
            {
                _pushNotificationService.PushNotificationReceived += OnOfflineNotificationReceived;
            }

            if (_mailboxService != null)
            {
                _mailboxService.Emptied += OnMailboxEmptied;
                _mailboxService.Refreshed += OnMailboxRefreshed;
            }

            // The event aggregator is used without a null check, unlike the optional services
            // above.
            _userLoggedOffEvent = _eventAggregator.GetEvent<UserLoggedOffEvent>();
            _userLoggedOffEvent.Subscribe(OnUserLoggedOffEvent);
        }

        public bool Enabled => _pushNotificationService.AreRemoteNotificationsEnabled();

        /// <summary>
        /// Unprocessed received notifications.
        /// </summary>
        private readonly HashSet<Guid> _notificationsReceived = new HashSet<Guid>();

        /// <summary>
        /// Called when the <see cref="MailboxService"/> is emptied.
        /// This is where we clear the unread notifications buffer.
        /// </summary>
        private void OnMailboxEmptied(object sender, EventArgs e)
        {
            _notificationsReceived.Clear();
        }

        /// <summary>
        /// Called when the <see cref="MailboxService"/> is refreshed with a local sync.
        /// This is where we can dismiss all active notification since the user has seen
        /// them in the Mailbox.
        /// </summary>
        private void OnMailboxRefreshed(object sender, EventArgs e)
        {
            _localNotificationService.CancelAllDelivered();
        }

        /// <summary>
        /// Called when <see cref="WorkspaceSecurityCenterClient"/> has received a <see cref="Notification"/>.
        /// </summary>
        /// <param name="notification">The <see cref="Notification"/> that has been received.</param>
        private async void OnNotificationReceived(object sender, Notification notification)
        {
            // entity stays null when the client is not logged on, when the notification has no
            // source, or when the lookup fails. The envelopes are still built without it.
            IEntity entity = null;
            try
            {
                // Check to see if we already received the notification.
                // This can easily occur since we are both registered
                // for unified and private notifications. Needless to
                // say, both will arrive in all occasions, but since we
                // only care about the FIRST one, I track what we are
                // already processing to discard unnecessary ones.
                if (_notificationsReceived.Contains(notification.UniqueId))
                {
                    return;
                }

                Xamarin.Forms.Application.Current.Trace("Debug", "Notification received");
                _notificationsReceived.Add(notification.UniqueId);

                // Get Entity
                if (_workspaceSecurityCenterClient.IsLoggedOn &&
                    notification.SourceEntity != Guid.Empty)
                {
                    entity = await _workspaceSecurityCenterClient.GetEntityAsync<IEntity>(
                        notification.SourceEntity, new[] { "Name", "FirstName", "LastName" });
                }
            }
            catch (Exception ex)
            {
                Xamarin.Forms.Application.Current.Trace("Unable to get source entity", ex: ex);
            }
            try
            {
                var envelopes = await _envelopeBuilderService.CreateEnvelopesAsync(entity, notification);
                if (envelopes != null)
                {
                    var currentNotifications = new List<INotificationEnvelope>(_mailboxService.Envelopes);
                    // Drops envelopes already in the mailbox, as judged by the envelopes' own
                    // equality. This way a rebuilt envelope is neither inserted nor shown twice.
                    var envelopesToTakeCare = envelopes.Except(currentNotifications).ToList();

                    // Only mailbox notifications are stored, but every new envelope is passed to
                    // the flood guard below.
                    if (notification.IsInMailbox)
                    {
                        await _mailboxService.InsertEnvelopesAsync(envelopesToTakeCare);
                    }

                    // Create the notification with its associated options.
                    foreach (var envelope in envelopesToTakeCare)
                    {
                        // While no flood guard exists, envelopes are stored but never shown. This
                        // covers the time before the modules load and after a disconnect.
                        ShowEnvelopeNotificationAsync(envelope);
                    }
                }
            }
            catch (Exception ex)
            {
                Xamarin.Forms.Application.Current.Trace("An exception occurred while creating notification", ex: ex);
            }
        }

        /// <summary>
        /// Set notification behavior when tapped.
        /// </summary>
        internal async Task OnNotificationResult(INotificationEnvelope envelope,
                                                 Task<NotificationResult> result)
        {
            try
            {
                // A faulted display task is ignored, so the envelope receives no result at all.
                if (result.IsFaulted == false)
                {
                    var notificationResult = result.Result;
                    await envelope.OnNotificationResult(_navigationService, notificationResult);

                    // The envelope always receives the result first. The default click action runs
                    // only if the envelope asks for it and the client is still logged on.
                    if (notificationResult.Action == NotificationAction.Clicked)
                    {
                        if (envelope.UseDefaultBehaviorWhenNotificationClicked)
                        {
                            if (_workspaceSecurityCenterClient.IsLoggedOn)
                            {
                                envelope.Execute(notificationResult.ClickedAction);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace($"Unable to process notification result for {envelope.GetType()}",
                                             ex: e);
            }
        }

        /// <summary>
        /// Called when notifications are suspended due to flood.
        /// </summary>
        private void OnNotificationsSuspended()
        {
            // The toast is posted to the main thread. It reads the guard again there, because a
            // disconnect may have cleared it in the meantime.
            _deviceService.BeginInvokeOnMainThread(
                () =>
                {
                    if (_notificationFloodGuard != null)
                    {
                        _toastService.DisplayLongToast(string.Format(
                            ResourcesProvider.GetString("STR_TOO_MANY_NOTIFICATIONS_SUSPEND"),
                            _notificationFloodGuard.SuspendTimeout.TotalSeconds));
                    }
                });
        }

        /// <summary>
        /// Called when a push notification arrives from the device.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="notification">The <see cref="OfflineNotification"/>.</param>
        private async void OnOfflineNotificationReceived(object sender,
                                                         OfflineNotification notification)
        {
            try
            {
                if (_notificationsReceived.Contains(notification.UniqueId) == false)
                {
                    Xamarin.Forms.Application.Current.Trace("Debug", "Offline notification received");

                    _notificationsReceived.Add(notification.UniqueId);
                    var notificationOptions = new NotificationOptions(notification.Title, notification.Message);

                    // A push message tagged with another directory does not change the unread
                    // count. An empty DirectoryId counts as the current directory.
                    var anotherDirectory = notification.DirectoryId != Guid.Empty &&
                                           notification.DirectoryId != _workspaceSecurityCenterClient.DirectoryId;
                    if (!anotherDirectory)
                    {
                        _mailboxService.UnreadCount = notification.BadgeCount;
                    }

                    await _localNotificationService.NotifyAsync(notificationOptions)
                                 .ContinueWith(
                                     result =>
                                     {
                                         var notificationResult = result.Result;
                                         if (notificationResult.Action == NotificationAction.Clicked)
                                         {
                                             // The user cannot open details for another
                                             // directory's alert from here, so a click only
                                             // explains why.
                                             if (anotherDirectory)
                                             {
                                                 _deviceService.BeginInvokeOnMainThread(async () =>
                                                                   {
                                                                       await _pageDialogService.DisplayAlertAsync(
                                                                           "Notification is from another directory",
                                                                               "Connect to the other directory to see the details.",
                                                                               "Ok");
                                                                   });
                                             }
                                         }
                                     });
                }
            }
            catch (Exception ex)
            {
                Xamarin.Forms.Application.Current.Trace("Unable to show badge notification", ex: ex);
            }
        }

        /// <summary>
        /// Called when a notification have been received and is ready to be
        /// presented to the user. By this point we know the source has been
        /// resolved (if possible) and the notification is enabled. At this
        /// stage we look into the envelope to trigger notification hooks
        /// that help prepare and finalize the notification.
        /// </summary>
        /// <param name="envelope">The <see cref="INotificationEnvelope"/>.</param>
        private void OnShowNotification(INotificationEnvelope envelope)
        {
            var notificationOptions = envelope.GetNotificationOptions();

            // On Android a new notification vibrates and updates the badge.
            if (_deviceService.RuntimePlatform == Prism.AppModel.RuntimePlatform.Android)
            {
                notificationOptions.AndroidOptions = new AndroidOptions
                {
                    ChannelOptions = new AndroidChannelOptions
                    {
                        ShowBadge = true,
                        EnableVibration = true
                    }
                };
            }

            _deviceService.BeginInvokeOnMainThread(() =>
                                      {
                                          // Enabled is read on the main thread when the
                                          // notification is posted. If notifications are turned
                                          // off in the OS settings, nothing is posted and no
                                          // result is handled.
                                          if (Enabled)
                                          {
                                              _localNotificationService.NotifyAsync(notificationOptions)
                                                           .ContinueWith(
                                                               result =>
                                                               {
                                                                   // The result is completed off the main thread. It is
                                                                   // passed back to the main thread because it may
                                                                   // navigate or run envelope actions.
                                                                   _deviceService.BeginInvokeOnMainThread(async () =>
                                                                   {
                                                                       await OnNotificationResult(envelope, result);
                                                                   });
                                                               })
                                                           .FireAndForget();
                                          }
                                      });
        }

        /// <summary>
        /// Called when a user has logged off.
        /// </summary>
        private void OnUserLoggedOffEvent()
        {
            // Unregistering runs in the background. Failures are only logged, so logging off is
            // not blocked.
            UnregisterFromPushNotificationsAsync().OnException(
                e => { Xamarin.Forms.Application.Current.Trace("Unable to UnregisterFromPushNotificationsAsync", ex: e); })
                                          .FireAndForget();
        }

        /// <summary>
        /// Called when <see cref="Workspace.IWorkspace"/> modules are loaded.
        /// </summary>
        private async void OnWorkspaceModulesLoaded(object sender, EventArgs eventArgs)
        {
            try
            {
                RefreshNotificationFloodGuard();
            }
            catch (Exception ex)
            {
                Xamarin.Forms.Application.Current.Trace("Problems occur when refreshing mailbox", ex: ex);
            }
        }

        /// <summary>
        /// When disconnected from Security Center server.
        /// </summary>
        private void OnWorkspaceSecurityCenterClientDisconnected(
            object sender, DisconnectedEventArgs disconnectedEventArgs)
        {
            // Disconnecting drops the guard. A new one is built only when the workspace modules
            // load again.
            _notificationFloodGuard?.Dispose();
            _notificationFloodGuard = null;
        }

        /// <summary>
        /// Called to request that the <see cref="NotificationService"/> either enables or disables push notifications.
        /// </summary>
        /// <param name="enable">A boolean value to either enable or disable push notifications.</param>
        public async Task<bool> EnableNotificationsAsync(bool enable)
        {
            // The dialog describes the current state, read from Enabled, not the requested one.
            // The user can only change notifications in the app settings.
            var enableString = Enabled
                ? ResourcesProvider.GetString("STE_LABEL_DISABLE")
                : ResourcesProvider.GetString("STE_LABEL_ENABLE");
            var title = Enabled
                ? ResourcesProvider.GetString("STE_LABEL_NOTIFICATIONS_ALLOWED")
                : ResourcesProvider.GetString("STE_LABEL_NOTIFICATIONS_NOT_ALLOWED");

            var question = string.Format(ResourcesProvider.GetString("STE_MESSAGE_INFO_MODIFY_NOTIFICATIONS_FROM_APP_SETTINGS"),
                enableString.ToLower());

            var positive = ResourcesProvider.GetString("Str_Settings");
            var negative = ResourcesProvider.GetString("STE_LABEL_LATER");

            var acceptedToGoToSettings = await _pageDialogService.DisplayAlertAsync(title, question, positive, negative);

            if (acceptedToGoToSettings)
            {
                Plugin.Permissions.CrossPermissions.Current.OpenAppSettings();
            }

            // The result is false whatever the user chose, since the change happens outside the
            // app.
            return false;
        }

        /// <summary>
        /// Unregister from push notifications.
        /// </summary>
        public Task UnregisterFromPushNotificationsAsync()
        {
            return _pushNotificationService.DisablePushAsync();
        }

        /// <summary>
        /// Starts or refresh the notification flood guard.
        /// </summary>
        private void RefreshNotificationFloodGuard()
        {
            // The old guard is disposed first, so its debouncer stops firing against fields that
            // are about to be replaced.
            _notificationFloodGuard?.Dispose();


            // Default values
            var notificationFloodSuspendThreshold = TimeSpan.FromSeconds(20);
            // Default: More than 10 notification received in the last 20 seconds
            var notificationFloodSuspendThresholdCount = 10;
            var notificationFloodSuspendTimeoutThreshold = TimeSpan.FromSeconds(60);
            // Default: Resume after 60 seconds

            // Retrieve values from advanced settings using predefined values when advanced settings aren't available
            var advancedSettings = _workspaceSecurityCenterClient.AdvancedSettings;
            if (advancedSettings != null)
            {
                if (advancedSettings.TryGetValue<int>("NotificationFloodSuspendThreasholdCheckInSeconds",
                                                      out var notificationFloodSuspendThresholdValue))
                {
                    notificationFloodSuspendThreshold =
                        TimeSpan.FromSeconds(notificationFloodSuspendThresholdValue);
                }

                if (advancedSettings.TryGetValue<int>("NotificationFloodSuspendThreasholdCheckCount",
                                             out var notificationFloodSuspendThresholdCountValue))
                {
                    notificationFloodSuspendThresholdCount = notificationFloodSuspendThresholdCountValue;
                }

                if (advancedSettings.TryGetValue<int>("NotificationFloodSuspendTimeoutInSeconds",
                                             out var notificationFloodSuspendTimeoutThresholdValue))
                {
                    notificationFloodSuspendTimeoutThreshold =
                        TimeSpan.FromSeconds(notificationFloodSuspendTimeoutThresholdValue);
                }
            }

            _notificationFloodGuard = new NotificationFloodGuard(
                OnShowNotification,
                OnNotificationsSuspended,
                notificationFloodSuspendThreshold,
                notificationFloodSuspendTimeoutThreshold,
                notificationFloodSuspendThresholdCount
            );
        }

        /// <summary>
        /// Present the notification envelope to the user.
        /// </summary>
        /// <param name="envelope">The notification envelope.</param>
        private void ShowEnvelopeNotificationAsync(INotificationEnvelope envelope)
        {
            // The guard is null until the modules load and again after a disconnect. Envelopes
            // arriving then are dropped silently.
            _notificationFloodGuard?.Trigger(envelope);
        }

        /// <summary>
        /// Notification spam-flood guard.
        /// Prevents notification floodgates.
        /// </summary>
        private class NotificationFloodGuard : IDisposable
        {
            private readonly Debouncer _debouncer;
            private readonly int _graceCount;
            private readonly Action<INotificationEnvelope> _showNotificationAction;
            private readonly Action _suspendedAction;
            private readonly TimeSpan _suspendThreshold;
            private readonly TimeSpan _suspendTimeoutThreshold;
            private bool _suspended;
            private DateTime _suspendedTime;
            private int _triggerCount;
            private bool _waitNextDebounce;

            public TimeSpan SuspendTimeout => _suspendTimeoutThreshold;

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="showNotificationAction">The <see cref="Action"/> to execute when a message should be shown.</param>
            /// <param name="suspendedAction">The <see cref="Action"/> to execute when notifications are suspended.</param>
            /// <param name="suspendThreshold">
            /// The debounce interval during which the guard will count how many times it is triggered, and if such
            /// a count goes beyond the passed <paramref name="graceCount"/>, then the notification will be supressed.
            /// </param>
            /// <param name="suspendTimeoutThreshold">
            /// When notifications are suspended, how long should we wait before we attempt showing the notifications.
            /// </param>
            /// <param name="graceCount">The number of events tolerated before we actually suspend notification.</param>
            public NotificationFloodGuard(Action<INotificationEnvelope> showNotificationAction,
                                          Action suspendedAction,
                                          TimeSpan suspendThreshold,
                                          TimeSpan suspendTimeoutThreshold,
                                          int graceCount)
            {
                // Lower bounds keep a bad setting from making the guard too strict. A grace count
                // of 0 or 1 becomes 2, so at least 3 envelopes in a window are needed to suspend.
                // The timeout is at least 10 seconds and the window at least 5 seconds.
                _graceCount = Math.Max(2, graceCount);
                _suspendTimeoutThreshold = suspendTimeoutThreshold > TimeSpan.FromSeconds(10)
                                               ? suspendTimeoutThreshold
                                               : TimeSpan.FromSeconds(10);
                _suspendThreshold = suspendThreshold > TimeSpan.FromSeconds(5)
                                        ? suspendThreshold
                                        : TimeSpan.FromSeconds(5);
                _showNotificationAction = showNotificationAction;
                _suspendedAction = suspendedAction;
                // The debouncer gets the counting window for both of its intervals, so OnDebounce
                // runs roughly once per window while triggers keep arriving.
                _debouncer = new Debouncer(false, OnDebounce, (int)_suspendThreshold.TotalMilliseconds,
                                           (int)_suspendThreshold.TotalMilliseconds);
            }

            public void Dispose()
            {
                _debouncer.Dispose();
            }

            /// <summary>
            /// Calls suspended or resume action based on trigger count.
            /// </summary>
            private void OnDebounce()
            {
                // The count must exceed _graceCount, not equal it. With the default of 10, the
                // 11th protected envelope in one window triggers a suspension.
                var shouldSuspend = _triggerCount > _graceCount;
                _triggerCount = 0;

                // While suspended, each debounce first checks whether the timeout has passed; the
                // trigger count of that window is dropped either way. Once the time is up,
                // _waitNextDebounce lets the next debounce decide again from a fresh count instead
                // of resuming at once.
                if (_suspended && _waitNextDebounce == false)
                {
                    // Check if the time is up
                    if (_suspendedTime + _suspendTimeoutThreshold > DateTime.Now - _suspendThreshold)
                    {
                        return;
                    }

                    _waitNextDebounce = true;
                }
                else
                {
                    _waitNextDebounce = false;
                    if (shouldSuspend)
                    {
                        _suspendedTime = DateTime.Now;
                        _suspended = true;
                        // _suspended is set here and not in Trigger, so the envelopes that caused
                        // the flood have already been shown; only later ones are held back.
                        _suspendedAction.Invoke();
                    }
                    else
                    {
                        _suspended = false;
                    }
                }
            }

            /// <summary>
            /// Should trigger notification.
            /// </summary>
            /// <param name="envelope">The related envelope.</param>
            public void Trigger(INotificationEnvelope envelope)
            {
                var showEnvelopeNotification = true;

                // Check for spam, but only if the envelope is protected
                if (envelope.ProtectAgainstFlood)
                {
                    _triggerCount++;
                    _debouncer.Trigger();
                    // Suspended envelopes are dropped, not queued. They are not shown later when
                    // the suspension ends.
                    if (_suspended)
                    {
                        showEnvelopeNotification = false;
                    }
                }

                if (showEnvelopeNotification)
                {
                    _showNotificationAction.Invoke(envelope);
                }
            }
        }
    }
}
