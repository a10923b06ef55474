/*
 * Notification service that forwards to the toast plugin's notificator, resolved once from
 * DependencyService at construction, converting options on the way in and results on the way out.
 */
using Plugin.Toasts;
using System.Threading.Tasks;
using Xamarin.Forms;
using NOpts = Lantedor.Mobile.Core.Notifications.NotificationOptions;
using NRes = Plugin.Toasts.INotificationResult;

namespace Lantedor.Mobile.Core.Notifications
{
    internal class LocalNotificationService : ILocalNotificationService
    {
        private readonly IToastNotificator _toastNotificator;

        public LocalNotificationService()
        {
            _toastNotificator = DependencyService.Get<IToastNotificator>();
        }

        public void CancelAllDelivered()
        {
            _toastNotificator.CancelAllDelivered();
        }

        public async Task<NotificationResult> NotifyAsync(NOpts options)
        {
            NRes result = await _toastNotificator.Notify(options.ToExternal());
            // A null plugin result yields null instead of a converted result.
            return result?.ToInternal();
        }
    }
}
