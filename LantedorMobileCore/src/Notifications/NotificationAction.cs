namespace Lantedor.Mobile.Core.Notifications
{
    /// <summary>
    /// Names must stay aligned with the plugin's enum, because conversion matches by name.
    /// </summary>
    public enum NotificationAction
    {
        Unknown = -1,
        Clicked,
        Closed
    }

    internal static class NotificationActionExtension
    {
        internal static NotificationAction ToInternal(this Plugin.Toasts.NotificationAction action)
        {
            // A plugin value with no match here becomes Unknown.
            return System.Enum.TryParse(action.ToString(), out NotificationAction result)
                && System.Enum.IsDefined(typeof(NotificationAction), result)
                ? result
                : NotificationAction.Unknown;
        }
    }
}
