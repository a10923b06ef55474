/*
 * Plugin-independent notification result, plus an extension that builds one from the plugin's
 * result by copying Id and ClickedAction and mapping the action by enum name.
 */
namespace Lantedor.Mobile.Core.Notifications
{
    public class NotificationResult
    {
        public NotificationAction Action { get; set; }

        public string ClickedAction { get; set; }

        public int Id { get; set; }
    }

    internal static class NotificationResultExtension
    {
        internal static NotificationResult ToInternal(this Plugin.Toasts.INotificationResult result)
        {
            // Expects a non-null result; LocalNotificationService calls it through ?. so a null
            // result never gets here.
            var res = new NotificationResult()
            {
                Action = result.Action.ToInternal(),
                Id = result.Id,
                ClickedAction = result.ClickedAction,
            };
            return res;
        }
    }
}
