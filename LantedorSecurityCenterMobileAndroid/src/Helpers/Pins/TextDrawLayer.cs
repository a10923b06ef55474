using System;
using Android.Graphics;
using TextAlignment = Xamarin.Forms.TextAlignment;

namespace Lantedor.SecurityCenterMobile.Android.Helpers.Pins
{
    /// <summary>
    /// Draws the text, aligning it to the left, center or right by a given x x value (and right if we are
    /// aligning to left or right). Also we can align the text to top, center or bottom by the given y value
    /// and bottom if we are aligning top or center.
    /// </summary>
    internal class TextDrawLayer : DrawLayer
    {
        private readonly string _text;
        private readonly Paint _paint;

        /// <summary>
        /// Draws the text, aligning it to the left, center or right by a given x x value (and right if we are
        /// aligning to left or right). Also we can align the text to top, center or bottom by the given y value
        /// and bottom if we are aligning top or center.
        /// </summary>
        public TextDrawLayer(string text, Color textColor, float fontSize, int x, int y, TextAlignment horizontalTextAlignment, TextAlignment verticalTextAlignment) : base(0, 0, 0, 0)
        {
            _text = text;
            _paint = new Paint
            {
                Color = textColor,
                TextSize = fontSize
            };

            var bounds = new Rect();
            // The bounds are measured relative to the baseline origin: Top is negative above the
            // baseline, and Left can be nonzero because of glyph bearing. Null text throws here.
            _paint.GetTextBounds(text, 0, text.Length, bounds);

            Width = bounds.Width();
            Height = bounds.Height();
            (Left,Top) = CalculateTopLeft(x, y, bounds, horizontalTextAlignment,verticalTextAlignment);
        }

        private (int left,int top) CalculateTopLeft(int x, int y, Rect bounds, TextAlignment horizontalTextAlignment, TextAlignment verticalTextAlignment)
        {
            // This turns the requested glyph-box corner into the baseline origin that DrawText
            // uses. For example, Top -9 and y 20 give 29.
            y -= bounds.Top;
            x -= bounds.Left;
            return (CalculateLeft(x, bounds, horizontalTextAlignment),CalculateTop(y, bounds, verticalTextAlignment));
        }

        private int CalculateTop(int y, Rect bounds, TextAlignment verticalTextAlignment)
        {
            // Center uses integer division. For example, a height of 9 shifts by 4.
            return verticalTextAlignment switch
            {
                TextAlignment.Start => y, // Align top
                TextAlignment.Center => y - bounds.Height()/2, // Align center
                TextAlignment.End => y - bounds.Height(), // Align bottom
                _ => throw new InvalidOperationException(
                    $"Unhandled {nameof(TextAlignment)}: {verticalTextAlignment}"),
            };
        }

        private int CalculateLeft(int x, Rect bounds, TextAlignment horizontalTextAlignment)
        {
            return horizontalTextAlignment switch
            {
                TextAlignment.Start => x, // Align left
                TextAlignment.Center => x - bounds.Width() / 2, // Align center
                TextAlignment.End => x - bounds.Width(), // Align right
                _ => throw new InvalidOperationException(
                    $"Unhandled {nameof(TextAlignment)}: {horizontalTextAlignment}"),
            };
        }

        /// <inheritdoc />
        public override void DrawOn(Canvas canvas)
        {
            // Left and Top hold the baseline origin, not the glyph box corner.
            canvas.DrawText(_text, Left, Top, _paint);
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // The paint is owned by this layer and is released only on explicit disposal.
            base.Dispose(disposing);
            if (disposing)
            {
                _paint.Dispose();
            }
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The paint goes into the key together with the text and the position.
            return HashCode.Combine(_text, _paint, base.GetHashCode());
        }
    }
}
