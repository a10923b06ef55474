using System;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Notifications;
using Lantedor.Mobile.Interfaces.Services;

namespace Lantedor.Mobile.Interfaces.Envelopes
{
    /// <summary>
    /// Interface for a notification action.
    /// </summary>
    public interface INotificationAction
    {
        /// <summary>
        /// Command executed when clicked on.
        /// </summary>
        IActionCommand<NotificationActionContext> Action { get; }

        /// <summary>
        /// Action id (not unique).
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Action title.
        /// </summary>
        string Name { get; }
    }
}
