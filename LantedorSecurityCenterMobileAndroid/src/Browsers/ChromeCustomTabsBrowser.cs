/*
 * Opens a URI in a default-styled Custom Tab through AndroidX Browser, flagged to keep no history
 * entry and, when IsNewTask is set, to start in a new task.
 */
using Android.App;
using Android.Content;
using Android.Net;

namespace Lantedor.SecurityCenterMobile.Android.Browsers
{
    public class ChromeCustomTabsBrowser : AndroidBrowserBase
    {
        public ChromeCustomTabsBrowser(Context context = null) : base(context)
        {
        }

        protected override void OpenBrowser(Uri uri, Context context = null)
        {
            using var builder = new AndroidX.Browser.CustomTabs.CustomTabsIntent.Builder();
            // Both builder and intent are disposed when the method returns, after LaunchUrl.
            using var customTabsIntent = builder.Build();

            customTabsIntent.Intent.AddFlags(ActivityFlags.NoHistory);
            if (IsNewTask)
            {
                customTabsIntent.Intent.AddFlags(ActivityFlags.NewTask);
            }

            customTabsIntent.LaunchUrl(context, uri);
        }
    }
}
