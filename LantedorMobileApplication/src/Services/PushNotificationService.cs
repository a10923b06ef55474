/*
 * Connects platform push messages to the app and keeps the device's push handle registered with
 * the server. Platform code posts two MessagingCenter messages. A new handle is wrapped in a
 * registration, persisted, and then registered. A received notification is raised again as the
 * PushNotificationReceived event. Enabling registers whatever handle is persisted; disabling
 * unregisters the manager's last registration id, clears the persisted handle and asks native code
 * for a fresh token. Handles are masked before they are logged, and server-call failures are
 * traced rather than rethrown.
 */
using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Client;
using Lantedor.Mobile.Client.Model;
using Lantedor.Mobile.Client.Model.Notifications;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Sdk.Rest.Client.Helpers;
using Xamarin.Forms;

namespace Lantedor.Mobile.Application.Services
{
    public sealed class PushNotificationService : IPushNotificationService
    {
        private readonly MobileClient _securityCenterClient;
        private readonly INativeUtilsService _nativeUtilsService;
        private readonly IPersistentSettingsService _persistentSettingsService;
        public event EventHandler<OfflineNotification> PushNotificationReceived;

        public PushNotificationService(IWorkspaceSecurityCenterClient scClient,
                                       INativeUtilsService nativeUtilsService, IPersistentSettingsService persistentSettingsService)
        {
            _securityCenterClient = scClient as MobileClient;
            _nativeUtilsService = nativeUtilsService;
            _persistentSettingsService = persistentSettingsService;
            // Both subscriptions are keyed on message names that platform code posts, and they
            // stay active for this instance's lifetime because nothing here unsubscribes.
            MessagingCenter.Subscribe<object, OfflineNotification>(this, "PushNotificationReceived", OnPushNotificationReceived);
            MessagingCenter.Subscribe<object, string>(this,
                                                      "PushNotificationRegistrationRequired",
                                                      OnPushNotificationRegistrationRequired);

            // Registers any handle persisted by an earlier run without blocking construction; the
            // returned task is not awaited, so its completion is not observed here.
            EnablePushAsync().FireAndForget();
        }


        /// <summary>
        /// Marks the device and the associate user to receive push notification.
        /// </summary>
        public async Task EnablePushAsync()
        {
             await RegisterLastRegistrationAsync();
        }

        /// <summary>
        /// Marks the device and the associate user to no longer receive push notification.
        /// </summary>
        public async Task DisablePushAsync()
        {
            await UnregisterLastRegistrationAsync();
        }

        /// <summary>
        /// Check if the Alerts notifications are enabled.
        /// </summary>
        /// <returns>True if enabled, false otherwise.</returns>
        public bool AreRemoteNotificationsEnabled()
        {
            return _nativeUtilsService.AreRemoteNotificationsEnabled();
        }

        /// <summary>
        /// Register last registration with SC server.
        /// </summary>
        private async Task RegisterLastRegistrationAsync()
        {
            // Null when no registration has been persisted yet, which sends the method to the skip
            // branch below.
            var pushHandle = _persistentSettingsService.LastPushNotificationHandle?.PushHandle;
            var tokenObfuscated = ObfuscatePushHandle(pushHandle);
            try
            {
                if (string.IsNullOrEmpty(pushHandle) == false)
                {
                    Xamarin.Forms.Application.Current.Trace(
                        "Information", "Marking device for push notification registration",
                        "Push Token: " + tokenObfuscated);

                    // Sends the whole persisted registration (service type, device id and handle),
                    // not just the handle string; the returned id is reused only to build the
                    // masked log text.
                    var registrationId = await _securityCenterClient.PushNotificationManager.RegisterNotificationHandleAsync(
                    _persistentSettingsService.LastPushNotificationHandle);
                    tokenObfuscated = ObfuscatePushHandle(registrationId);
                    if (string.IsNullOrEmpty(tokenObfuscated)==false)
                    {
                        Xamarin.Forms.Application.Current.Trace(
                            "Information", "Device registered for push notification registration",
                            "Registration id: " + tokenObfuscated);
                    }
                }
                else
                {
                    Xamarin.Forms.Application.Current.Trace("Information", "Skipping Registration of device for push notification",
                        "Registration id is empty");
                }
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace("Unable to register device to push notifications (" + tokenObfuscated + ")", ex: e);
            }
        }

        /// <summary>
        /// Unregister last registration from SC server.
        /// </summary>
        private async Task UnregisterLastRegistrationAsync()
        {
            try
            {
                // Unregistration relies on the id held by the push manager rather than on the
                // persisted handle, so it is skipped when that id is empty.
                var lastRegistrationId = _securityCenterClient.PushNotificationManager.LastRegisrationId;
                if (string.IsNullOrEmpty(lastRegistrationId) == false)
                {
                    var tokenObfuscated = ObfuscatePushHandle(lastRegistrationId);
                    Xamarin.Forms.Application.Current.Trace(
                        "Information", "Registering device for push notification",
                        "Registration id: " + tokenObfuscated);
                    await _securityCenterClient.PushNotificationManager.UnregisterNotificationHandleAsync(
                        lastRegistrationId);
                }
                else
                {
                    Xamarin.Forms.Application.Current.Trace("Information", "Skipping unregistration from push notifications",
                        "Registration id is empty");
                }

                // Reset registration data.
                _persistentSettingsService.LastPushNotificationHandle =
                    null;
                // Clearing the persisted handle and requesting a new token means the next
                // registration-required message supplies the handle that EnablePushAsync will
                // register; both steps are skipped if unregistration throws.
                _nativeUtilsService.RefreshPushHandleToken();
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace("Unable to unregister device to push notification", ex: e);
            }
        }

        /// <summary>
        /// Obfuscates the Push Handle in case we need to log it.
        /// </summary>
        /// <param name="pushHandle">The push handle to obfuscate</param>
        /// <returns>The obfuscated push handle</returns>
        private string ObfuscatePushHandle(string pushHandle)
        {
            // Empty or null input yields an empty string, which the caller's emptiness check uses
            // to decide whether to log a registration id.
            if (string.IsNullOrEmpty(pushHandle))
                return string.Empty;
            else if (pushHandle.Length < 10) return "*****";

            // we'll just show the first 1/5th of the token
            var shown = pushHandle.Length / 5;
            // The first and last fifth are kept and the middle is dropped: a 20-character handle
            // gives shown = 4, Remove(4, 12) leaves 8 characters, and the marker is inserted at
            // index 4. Handles shorter than 10 characters are masked entirely above.
            var obfuscated = pushHandle.Remove(shown, pushHandle.Length - (shown * 2));
            return obfuscated.Insert(shown, "**..**");
        }


        /// <summary>
        /// Called when push notification is received.
        /// </summary>
        /// <param name="sender">The sender of this notification.</param>
        /// <param name="notification">The <see cref="OfflineNotification"/> received.</param>
        private void OnPushNotificationReceived(object sender, OfflineNotification notification)
        {
            // The event is raised on the thread that delivered the message and is skipped when
            // there are no subscribers.
            PushNotificationReceived?.Invoke(this, notification);
        }

        /// <summary>
        /// Called when push notification is required from platform specific UI.
        /// </summary>
        private async void OnPushNotificationRegistrationRequired(object sender, string pushHandle)
        {
            // Exceptions are caught here because nothing awaits this async void handler.
            try
            {
                // Build a new registration data object.
                var pushType = Device.iOS == Device.RuntimePlatform
                    ? PushNotificationServiceType.ApplePushNotification
                    : PushNotificationServiceType.FirebasePushNotification;

                // iOS maps to Apple push and every other platform maps to Firebase, paired with
                // the client's unique device id.
                var registration = new PushNotificationRegistration(pushType,
                    _securityCenterClient.RegistrationInfo.UniqueDeviceId, pushHandle);
                // The registration must be stored before EnablePushAsync runs, because that method
                // reads the handle back from settings instead of taking it as an argument.
                _persistentSettingsService.LastPushNotificationHandle = registration;
                await EnablePushAsync();
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace("Unable to register device to push notification", ex: e);
            }
        }
    }
}
