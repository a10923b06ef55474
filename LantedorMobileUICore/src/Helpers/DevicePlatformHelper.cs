using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Helpers
{
    /// <summary>
    /// What kind of device the app runs on.
    /// </summary>
    public static class DevicePlatformHelper
    {
        /// <summary>
        /// True on a desktop, where the panes have the room to stay open.
        /// </summary>
        public static bool IsDesktop => Device.Idiom == TargetIdiom.Desktop;
    }
}
