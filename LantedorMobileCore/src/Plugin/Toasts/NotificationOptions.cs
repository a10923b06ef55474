// Part of the Plugin.Toasts stand-in that this app carries, since NuGet here does not serve it.
using System;
using System.Collections.Generic;

namespace Plugin.Toasts
{
    /// <summary>
    /// A notification to show; DelayUntil holds it back until that time.
    /// </summary>
    public class NotificationOptions : INotificationOptions
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public DateTime? DelayUntil { get; set; }

        public bool IsClickable { get; set; }

        public bool ClearFromHistory { get; set; }

        public IDictionary<string, string> ClickActions { get; set; }

        public IWindowsOptions WindowsOptions { get; set; }

        public IAndroidOptions AndroidOptions { get; set; }

        public IiOSOptions iOSOptions { get; set; }

        public bool AllowTapInNotificationCenter { get; set; }
    }
}
