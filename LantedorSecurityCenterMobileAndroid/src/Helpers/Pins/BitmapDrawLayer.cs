using System;
using Android.Graphics;

namespace Lantedor.SecurityCenterMobile.Android.Helpers.Pins
{
    /// <summary>
    /// Bitmap draw layer is used to draw a given bitmap with offsets and a given with and height.
    /// </summary>
    internal class BitmapDrawLayer : DrawLayer
    {
        private readonly Bitmap _bitmap;
        private readonly int _verticalOffset;

        /// <summary>
        /// Bitmap draw layer is used to draw a given bitmap with offsets and a given with and height.
        /// </summary>
        public BitmapDrawLayer(Bitmap bitmap, int x, int y, int width, int height) : base(x, y, width, height)
        {
            _bitmap = bitmap;
        }

        /// <inheritdoc />
        public override void DrawOn(Canvas canvas)
        {
            var destinationRect = new Rect(Left, Top, Right, Bottom);
            Rect sourceRect = null;
            Paint paint = null;
            // A null source rect draws the whole bitmap, stretched to fill the destination. A null
            // paint uses default drawing.
            canvas.DrawBitmap(_bitmap, sourceRect, destinationRect, paint);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The bitmap is part of the key, so different bitmaps with the same bounds never share
            // a cached icon.
            return HashCode.Combine(_bitmap, _verticalOffset, base.GetHashCode());
        }
    }
}
