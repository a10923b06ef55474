namespace Plugin.Toasts
{
    /// <summary>
    /// Result of one notification, which Id identifies.
    /// </summary>
    public interface INotificationResult
    {
        /// <summary>
        /// The notification action
        /// </summary>
        NotificationAction Action { get; set; }

        /// <summary>
        /// The action clicked
        /// </summary>
        string ClickedAction { get; set; }

        /// <summary>
        /// The notification id
        /// </summary>
        int Id { get; set; }
    }
}
