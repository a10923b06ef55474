/*
 * Maps a Xamarin.Forms Aspect to the Android ImageView scale type that draws an image the same
 * way.
 */
using Android.Widget;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Android.Extensions
{
	public static class AspectExtension
	{
		public static ImageView.ScaleType ToScaleType(this Aspect aspect)
		{
			switch (aspect)
			{
				case Aspect.Fill:
					return ImageView.ScaleType.FitXy;
				case Aspect.AspectFit:
					return ImageView.ScaleType.FitCenter;
				case Aspect.AspectFill:
					return ImageView.ScaleType.CenterCrop;
			}
			// Any value not handled above falls back to stretching, as Fill does.
			return ImageView.ScaleType.FitXy;
		}
	}
}
