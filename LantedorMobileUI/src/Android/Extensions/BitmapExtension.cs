/*
 * Encodes an Android Bitmap as PNG bytes, returning null for a null bitmap.
 */
using System.IO;
using Android.Graphics;

namespace Lantedor.Mobile.UI.Android.Extensions
{
	public static class BitmapExtension
	{
		public static byte[] ToByteArray(this Bitmap bitmap)
		{
			byte[] results = null;

			if (bitmap != null)
			{
				using (var stream = new MemoryStream())
				{
					// PNG is lossless, so Android ignores the quality argument of 0.
					bitmap.Compress(Bitmap.CompressFormat.Png, 0, stream);
					results = stream.ToArray();
				}
			}

			return results;
		}
	}
}
