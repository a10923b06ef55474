using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Lantedor.Enums;
using Lantedor.Mobile.Core.Notifications;
using Lantedor.Mobile.Core.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Mobile.Interfaces.Envelopes
{
    /// <summary>
    /// Interface to manage notifications.
    /// </summary>
    public interface INotificationEnvelope
    {
        /// <summary>
        /// List of entities attached to the notification.
        /// </summary>
        List<Guid> AttachedEntities { get; }

        /// <summary>
        /// Unique id to identify the notification.
        /// </summary>
        Guid UniqueId { get; }

        /// <summary>
        /// Source entity of notification. Null if not applicable.
        /// </summary>
        IEntity SourceEntity { get; }

        /// <summary>
        /// Icon to display for the notification.
        /// </summary>
        Icons Icon { get; }

        /// <summary>
        /// Message summary for the notification.
        /// </summary>
        string SummaryMessage { get; }

        /// <summary>
        /// Notification title.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Source name of notification (Used if SourceEntity is null).
        /// </summary>
        string SourceName { get; }

        /// <summary>
        /// Time when the notification is created.
        /// </summary>
        DateTime CreatedTime { get; }

        /// <summary>
        /// Whether the notification should be protected against flooding its respective notification channel.
        /// </summary>
        /// <remarks>
        /// Flooding can be caused if many notifications are created in a short period of time, such as alarms.
        /// Flooding will cause delays in resulting and even dropped notifications.
        /// </remarks>
        bool ProtectAgainstFlood { get; }

        /// <summary>
        /// Whether to read the notification fromthe cache or not.
        /// </summary>
        /// <returns>Boolean.</returns>
        bool UseDefaultBehaviorWhenNotificationClicked { get; }

        /// <summary>
        /// Returns whether the notification has been read.
        /// </summary>
        /// <returns>Boolean.</returns>
        bool IsRead { get; }

        /// <summary>
        /// ReadStateChanged.
        /// </summary>
        event EventHandler ReadStateChanged;

        /// <summary>
        /// Executes actions associated with the notification.
        /// </summary>
        /// <param name="actionId">ActionId of the action being executed.</param>
        /// <returns>Boolean value indicating whether the action was handled.</returns>
        bool Execute(string actionId = null);

        /// <summary>
        /// Gets notification channel options.
        /// </summary>
        /// <returns>Notification options.</returns>
        NotificationOptions GetNotificationOptions();

        /// <summary>
        /// Executes actions that must be taken when a notification has been called back from GPNS.
        /// </summary>
        /// <param name="navigationService">Navigation service to use.</param>
        /// <param name="result">GPNS response to the notification.</param>
        Task OnNotificationResult(INavigationService navigationService, NotificationResult result);

        /// <summary>
        /// Returns the string representation of the notification.
        /// </summary>
        /// <returns>String representation of the notification.</returns>
        string ToString();

        /// <summary>
        /// Raised when a property value changes.
        /// </summary>
        event PropertyChangedEventHandler PropertyChanged;
    }
}
