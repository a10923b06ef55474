/*
 * Channel settings for Android notifications, converted field for field by ToExternal into the
 * toast plugin's own channel options type, which AndroidOptions attaches to its converted options
 * when a channel is set.
 */
using Plugin.Toasts.Options;

namespace Lantedor.Mobile.Core.Notifications
{
    public class AndroidChannelOptions
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public bool EnableVibration { get; set; }

        public bool ShowBadge { get; set; }

        internal Plugin.Toasts.Options.AndroidChannelOptions ToExternal()
        {
            var opts = new Plugin.Toasts.Options.AndroidChannelOptions()
            {
                Name = Name,
                Description = Description,
                EnableVibration = EnableVibration,
                ShowBadge = ShowBadge,
            };
            return opts;
        }
    }
}
