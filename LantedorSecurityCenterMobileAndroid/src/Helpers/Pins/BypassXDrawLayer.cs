/*
 * Draws a black X across a layer's bounds as one pin icon layer, using two crossing lines of
 * stroke width 3.
 */
using System;
using Android.Graphics;

namespace Lantedor.SecurityCenterMobile.Android.Helpers.Pins
{
    /// <summary>
    /// Overriding specific function
    /// </summary>
    internal class BypassXDrawLayer : DrawLayer
    {
        /// <summary>
        /// Overriding specific function
        /// </summary>
        public BypassXDrawLayer(int x, int y, int width, int height) : base(x, y, width, height)
        {
        }

        /// <inheritdoc />
        public override void DrawOn(Canvas canvas)
        {
            using var paint = new Paint
            {
                Color = Color.Black,
                StrokeWidth = 3
            };
            // The first diagonal runs from top-left to bottom-right.
            canvas.DrawLine(Left, Top, Right, Bottom, paint);
            // The second runs from top-right to bottom-left and crosses the first at the centre of
            // the bounds.
            canvas.DrawLine(Right, Top, Left, Bottom, paint);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The layer keeps no state of its own, so two bypass layers with equal bounds hash
            // alike and give the same icon cache key.
            return HashCode.Combine(base.GetHashCode());
        }
    }
}
