using System;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Lantedor.SecurityCenterMobile.Android.Helpers.Pins
{
    /// <summary>
    /// Drawable draw layer is used to draw a drawable in a given bounds with a color tint.
    /// </summary>
    internal class DrawableDrawLayer : DrawLayer
    {
        /// <summary>
        /// The drawable instance is shared, so each draw sets its tint and bounds again, and it
        /// keeps them after drawing.
        /// </summary>
        private readonly Drawable _pinVector;
        private readonly Color _tintColor;

        /// <summary>
        /// Drawable draw layer is used to draw a drawable in a given bounds with a color tint.
        /// </summary>
        public DrawableDrawLayer(Drawable pinVector, Color tintColor, int x, int y, int width, int height) : base(x, y, width, height)
        {
            _pinVector = pinVector;
            _tintColor = tintColor;
        }

        /// <inheritdoc />
        public override void DrawOn(Canvas canvas)
        {
            // Multiply keeps the drawable's shape and shading: white areas take the tint color,
            // and black areas stay black.
            _pinVector.SetColorFilter(_tintColor, PorterDuff.Mode.Multiply);
            _pinVector.SetBounds(Left, Top, Right, Bottom);
            _pinVector.Draw(canvas);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The tint is part of the key, so one drawable tinted two ways gives two cache
            // entries.
            return HashCode.Combine(_tintColor, _pinVector, base.GetHashCode());
        }
    }
}
