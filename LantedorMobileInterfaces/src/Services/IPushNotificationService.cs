/*
 * Enables and disables push asynchronously, reports remote notification status, and raises
 * PushNotificationReceived with an OfflineNotification.
 */
using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Client.Model.Notifications;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface IPushNotificationService
    {
        Task EnablePushAsync();
        Task DisablePushAsync();
        bool AreRemoteNotificationsEnabled();
        
        event EventHandler<OfflineNotification> PushNotificationReceived;
    }
}
