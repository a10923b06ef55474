using System;
using Android.Graphics;

namespace Lantedor.SecurityCenterMobile.Android.Helpers.Pins
{
    /// <summary>
    /// Specific layer to draw a single color.
    /// </summary>
    internal class OvalDrawLayer : DrawLayer
    {
        private readonly Color _color;

        /// <summary>
        /// Specific layer to draw a single color.
        /// </summary>
        public OvalDrawLayer(Color color, int left, int top, int width, int height) :  base(left, top, width, height)
        {
            _color = color;
        }

        /// <inheritdoc />
        public override void DrawOn(Canvas canvas)
        {
           // The default paint style fills the shape, so the oval is solid.
           using var paint = new Paint
            {
                Color = _color
            };
            // Draws the ellipse inscribed in the bounds. Equal width and height give a circle.
            canvas.DrawOval(Left, Top, Right, Bottom, paint);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Only the color and geometry define this layer's cache key.
            return HashCode.Combine(_color, base.GetHashCode());
        }
    }
}
