/*
 * Sets up Xamarin.Forms for an Android activity, enabling experimental CarouselView and
 * FFImageLoading's cached image renderer.
 */
using Android.Content;
using Android.OS;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Android
{
    public static class UI
    {
        public static void Init(Context activity, Bundle bundle)
        {
            // Flags must be set before Forms.Init, which reads them.
            Forms.SetFlags("CarouselView_Experimental");
            Forms.Init(activity, bundle);
            FFImageLoading.Forms.Platform.CachedImageRenderer.Init(true);
        }
    }
}
