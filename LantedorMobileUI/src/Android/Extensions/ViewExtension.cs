/*
 * Builds a matrix that scales content to a given aspect ratio and centers it inside a view.
 */
using Android.Graphics;
using Android.Views;

namespace Lantedor.Mobile.UI.Android.Extensions
{
	public static class ViewExtension
	{
		/// <summary>
		/// In a portrait view the width is kept and the height is derived; otherwise the height is
		/// kept and the width is derived. A null or unsized view gets an identity matrix.
		/// </summary>
		public static Matrix ComputeMatrixBasedOnAspectRatio(this View view,
			double aspectRatio)
		{
			if (view == null)
			{
				return new Matrix();
			}

			int viewWidth = view.Width;
			int viewHeight = view.Height;

			if (viewWidth == 0 || viewHeight == 0)
			{
				return new Matrix();
			}

			var computedWidth = viewHeight > viewWidth ? viewWidth : (int)(viewHeight * aspectRatio);
			var computedHeight = viewHeight > viewWidth ? (int)(viewWidth / aspectRatio) : viewHeight;
			// Example: a 1000x500 view with ratio 4/3 gives 666x500, a scale of 0.666 by 1 and an
			// x shift of (1000-666)/2 = 167 pixels.
			var translateX = (viewWidth - computedWidth) / 2;
			var translateY = (viewHeight - computedHeight) / 2;

			var transformMatrix = new Matrix();
			transformMatrix.SetScale((float)computedWidth / viewWidth, (float)computedHeight / viewHeight);
			transformMatrix.PostTranslate(translateX, translateY);

			return transformMatrix;
		}
	}
}
