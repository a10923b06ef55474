// Part of the Plugin.Toasts stand-in that this app carries, since NuGet here does not serve it.
using Plugin.Toasts.Options;

namespace Plugin.Toasts
{
    /// <summary>
    /// Android settings of a notification.
    /// </summary>
    public class AndroidOptions : IAndroidOptions
    {
        public int? SmallDrawableIcon { get; set; }

        public string ViewText { get; set; }

        public string DismissText { get; set; }

        public string HexColor { get; set; }

        public bool ForceOpenAppOnNotificationTap { get; set; }

        public AndroidChannelOptions ChannelOptions { get; set; }
    }
}
