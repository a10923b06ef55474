/*
 * iOS badge settings, both copied to the toast plugin's iOS options by ToExternal;
 * NotificationOptions converts them only when set.
 */
namespace Lantedor.Mobile.Core.Notifications
{
    public class IosOptions
    {
        public bool SetBadgeCount { get; set; }

        public int BadgeCount { get; set; }

        internal Plugin.Toasts.IiOSOptions ToExternal()
        {
            var opts = new Plugin.Toasts.iOSOptions()
            {
                BadgeCount = BadgeCount,
                SetBadgeCount = SetBadgeCount,
            };
            return opts;
        }
    }
}
