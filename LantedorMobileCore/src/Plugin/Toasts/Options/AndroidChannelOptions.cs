// Part of the Plugin.Toasts stand-in that this app carries, since NuGet here does not serve it.
using Plugin.Toasts.Interfaces;

namespace Plugin.Toasts.Options
{
    /// <summary>
    /// The notification channel of Android 8 and above.
    /// </summary>
    public class AndroidChannelOptions : IAndroidChannelOptions
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public bool EnableVibration { get; set; }

        public bool ShowBadge { get; set; }
    }
}
