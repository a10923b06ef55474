namespace Lantedor.Mobile.Core.Notifications
{
    /// <summary>
    /// Numbers must stay aligned with the plugin's enum, because conversion is a plain cast.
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
            // A plugin value with no match here keeps its number as an unnamed member.
            return (NotificationAction)action;
        }
    }
}
