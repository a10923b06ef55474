using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Container;
using Lantedor.Mobile.Core.Modules;
using Lantedor.Mobile.Core.Services;
using Prism.Common;
using Prism.Mvvm;
using System;
using Xamarin.Forms;

namespace Plugin.Toasts
{
    /// <summary>
    /// The result of a notification as returned to a call to Show.
    /// </summary>
    public class NotificationResult : INotificationResult
    {
        #region Properties


        /// <summary>
        /// The action the user clicked on. Null if notification was dismissed.
        /// </summary>
        public NotificationAction Action { get; set; }

        /// <summary>
        /// Actions on Windows Phones or Actions on other platforms and android: The given string of the action clicked. Empty if notification was dismissed.
        /// </summary>
        public string ClickedAction { get; set; }

        /// <summary>
        /// The Id of your notification.
        /// </summary>
        public int Id { get; set; }

        #endregion


    }
}
