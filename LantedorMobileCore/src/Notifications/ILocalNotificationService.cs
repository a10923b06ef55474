/*
 * Shows a local notification asynchronously and can cancel all delivered ones.
 */
using System.Threading.Tasks;

namespace Lantedor.Mobile.Core.Notifications
{
    public interface ILocalNotificationService
    {
        Task<NotificationResult> NotifyAsync(NotificationOptions options);

        void CancelAllDelivered();
    }
}
