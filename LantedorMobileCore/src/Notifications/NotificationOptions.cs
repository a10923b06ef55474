/*
 * Options for one local notification: title and description are fixed at construction, the rest
 * can be set, and ToExternal copies everything into the toast plugin's options type, converting
 * the nested platform options.
 */
using System;
using System.Collections.Generic;

namespace Lantedor.Mobile.Core.Notifications
{
    public class NotificationOptions
    {
        public string Title { get; }

        public string Description { get; }

        public DateTime? DelayUntil { get; set; }

        public IDictionary<string, string> ClickActions { get; set; }

        public IosOptions IosOptions { get; set; }

        public bool AllowTapInNotificationCenter { get; set; }

        public bool IsClickable { get; set; } = true;

        public bool ClearFromHistory { get; set; } = true;

        /// <summary>
        /// Android defaults to opening the app on tap; IosOptions starts null, so iOS options are
        /// skipped unless assigned.
        /// </summary>
        public AndroidOptions AndroidOptions { get; set; } = new AndroidOptions() { ForceOpenAppOnNotificationTap = true };

        public NotificationOptions(string title, string description)
        {
            Title = title;
            Description = description;
        }

        /// <summary>
        /// Called by LocalNotificationService just before the options are handed to the plugin.
        /// </summary>
        internal Plugin.Toasts.INotificationOptions ToExternal()
        {
            var opts = new Plugin.Toasts.NotificationOptions()
            {
                AllowTapInNotificationCenter = AllowTapInNotificationCenter,
                ClearFromHistory = ClearFromHistory,
                ClickActions = ClickActions,
                DelayUntil = DelayUntil,
                Description = Description,
                IsClickable = IsClickable,
                Title = Title,
            };
            if (this.IosOptions != null)
            {
                opts.iOSOptions = this.IosOptions.ToExternal();
            }

            // Setting AndroidOptions to null skips the Android conversion entirely.
            if (this.AndroidOptions != null)
            {
                opts.AndroidOptions = this.AndroidOptions.ToExternal();
            }

            return opts;
        }
    }
}
