/*
 * Android fast label renderer that only passes the context to the base LabelRenderer.
 */
using Android.Content;
using Xamarin.Forms.Platform.Android.FastRenderers;

namespace Lantedor.Mobile.UI.Renderers
{
    public class ExtendedLabelRenderer : LabelRenderer
    {
        public ExtendedLabelRenderer(Context context) : base(context)
        {
        }
    }
}
