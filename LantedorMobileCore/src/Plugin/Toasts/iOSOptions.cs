// Part of the Plugin.Toasts stand-in that this app carries, since NuGet here does not serve it.
namespace Plugin.Toasts
{
    /// <summary>
    /// iOS settings of a notification.
    /// </summary>
    public class iOSOptions : IiOSOptions
    {
        public bool SetBadgeCount { get; set; }

        public int BadgeCount { get; set; }
    }
}
