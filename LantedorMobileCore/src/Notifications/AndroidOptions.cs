/*
 * Android notification settings with default button texts and colour, converted by ToExternal into
 * the toast plugin's options.
 */
using Plugin.Toasts;

namespace Lantedor.Mobile.Core.Notifications
{
    public class AndroidOptions
    {
        public string ViewText { get; set; } = "View";

        public string DismissText { get; set; } = "Dismiss";

        public string HexColor { get; set; } = "#FFFFFFFF";

        public int? SmallDrawableIcon { get; set; }

        public bool ForceOpenAppOnNotificationTap { get; set; }

        public AndroidChannelOptions ChannelOptions { get; set; }

        internal IAndroidOptions ToExternal()
        {
            var opts = new Plugin.Toasts.AndroidOptions()
            {
                DismissText = DismissText,
                ForceOpenAppOnNotificationTap = ForceOpenAppOnNotificationTap,
                HexColor = HexColor,
                ViewText = ViewText,
            };

            // Left unassigned when null, so the plugin object's own default stays in place.
            if (SmallDrawableIcon.HasValue)
            {
                opts.SmallDrawableIcon = SmallDrawableIcon;
            }

            // A null channel leaves the plugin's channel options untouched; otherwise the nested
            // options are converted the same way.
            if (ChannelOptions != null)
            {
                opts.ChannelOptions = ChannelOptions.ToExternal();
            }

            return opts;
        }
    }
}
