/*
 * Opens a URI with an ACTION_VIEW intent, so Android picks the app that handles it, with
 * no-history and optional new-task flags like the Custom Tabs browser.
 */
using Android.Content;
using Android.Net;

namespace Lantedor.SecurityCenterMobile.Android.Browsers
{
    public class SystemBrowser : AndroidBrowserBase
    {
        public SystemBrowser(Context context = null) : base(context)
        {
        }

        protected override void OpenBrowser(Uri uri, Context context = null)
        {
            var intent = new Intent(Intent.ActionView, uri);
            intent.AddFlags(ActivityFlags.NoHistory);
            if (IsNewTask)
            {
                intent.AddFlags(ActivityFlags.NewTask);
            }
            
            context.StartActivity(intent);
        }
    }
}
