/*
 * Android list view renderer that adds nothing to ExtendedListViewRenderer and only hands the
 * Android context to its constructor.
 */
using Android.Content;
using Android.OS;
using Lantedor.Mobile.UI.Renderers;
using Xamarin.Forms.Platform.Android;

namespace Lantedor.SecurityCenterMobile.Android.Renderers
{
    public class FlowListViewRenderer : ExtendedListViewRenderer
    {
        public FlowListViewRenderer(Context context) : base(context)
        {
        }
    }
}
