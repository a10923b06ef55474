using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content.Res;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Graphics.Drawables;
using Lantedor.Mobile.Core.Cache;
using Plugin.CurrentActivity;
using TextAlignment = Xamarin.Forms.TextAlignment;

namespace Lantedor.SecurityCenterMobile.Android.Helpers.Pins
{
    /// <summary>
    /// Layers ordered list. Each layer is drawn one at a time in the given order to create the
    /// final look of the pin. Easier to manage pin colors and flags. At the end we can get the
    /// BitmapDescriptor of the entire thing at once.
    /// </summary>
    internal class PinIconDrawLayers : IDisposable
    {
        /// <summary>
        /// Layers are drawn in list order, so a layer added later paints over earlier ones.
        /// </summary>
        private readonly List<DrawLayer> _drawLayers = new List<DrawLayer>();

        /// <summary>
        /// The adjusted anchor x position of the pin, after positions are set and normalized.
        /// This position determines the tip of the pin on the map. Adjust this property to a
        /// new location on the asset icon, where you want the anchor position to be.
        /// </summary>
        public int AnchorPointX { get; private set; }

        /// <summary>
        /// The adjusted anchor y position of the pin, after positions are set and normalized.
        /// This position determines the tip of the pin on the map. Adjust this property to a
        /// new location on the asset icon, where you want the anchor position to be.
        /// </summary>
        public int AnchorPointY { get; private set; }

        /// <summary>
        /// Calculates the width off all the layers together.
        /// </summary>
        public int Width => _drawLayers.Max(layer => layer.Right) - _drawLayers.Min(layer => layer.Left);

        /// <summary>
        /// Calculates the height off all the layers together.
        /// </summary>
        public int Height => _drawLayers.Max(layer => layer.Bottom) - _drawLayers.Min(layer => layer.Top);

        /// <summary>
        /// Sets the anchor point.
        /// </summary>
        /// <param name="anchorX">Anchor x position</param>
        /// <param name="anchorY">Anchor y position</param>
        internal void SetAnchorPoint(int anchorX, int anchorY)
        {
            // The anchor is in scaled pixels, in the same coordinates as the layers. Normalize
            // later shifts it along with them.
            AnchorPointX = anchorX;
            AnchorPointY = anchorY;
        }

        /// <summary>
        /// Adds a drawable layer.
        /// </summary>
        internal void AddDrawableLayer(Drawable drawable, Color tintColor, int x, int y, int width, int height)
        {
            _drawLayers.Add(new DrawableDrawLayer(drawable, tintColor, x, y, width, height));
        }
        
        /// <summary>
        /// Adds a bitmap layer.
        /// </summary>
        internal void AddBitmapLayer(Bitmap bitmap, int x, int y, int width, int height)
        {
            _drawLayers.Add(new BitmapDrawLayer(bitmap, x, y, width, height));
        }

        /// <summary>
        /// Addds the bypass layer
        /// </summary>
        internal void AddBypassLayer(int x, int y, int width, int height)
        {
            _drawLayers.Add(new BypassXDrawLayer(x, y, width, height));
        }

        /// <summary>
        /// Adds text to the layers.
        /// </summary>
        /// <remarks>
        /// Do not use line breaks, because this operation will calculate the height wrong.
        /// </remarks>
        internal void AddText(string text, Color textColor, float fontSize, int x, int y, TextAlignment horizontalTextAlignment, TextAlignment verticalTextAlignment)
        {
            _drawLayers.Add(new TextDrawLayer(text, textColor, fontSize, x, y, horizontalTextAlignment, verticalTextAlignment));
        }

        /// <summary>
        /// Adds a layer to paint one single color.
        /// </summary>
        internal void AddOvalLayer(Color color, int x, int y, int width, int height)
        {
            _drawLayers.Add(new OvalDrawLayer(color, x, y, width, height));
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // HashCode.Add is order-sensitive, so the same layers added in a different order give
            // a different cache key.
            var hashCode = new HashCode();
            hashCode.Add(AnchorPointX);
            hashCode.Add(AnchorPointY);
            foreach (var drawLayer in _drawLayers)
            {
                hashCode.Add(drawLayer);
            }
            return hashCode.ToHashCode();
        }

        /// <summary>
        /// Normalizes the layers, moving their start position to (0,0). Also adjusts the anchor points.
        /// </summary>
        internal void Normalize()
        {
            // Min throws on an empty list, so Build needs at least one layer.
            var minX = _drawLayers.Min(layer => layer.Left);
            var minY = _drawLayers.Min(layer => layer.Top);
            // For example, if the layers start at (-4, -10), everything shifts by (4, 10), and an
            // anchor at (12, 24) becomes (16, 34).
            var shiftX = -minX;
            var shiftY = -minY;
            AnchorPointX += shiftX;
            AnchorPointY += shiftY;
            foreach (var drawLayer in _drawLayers)
            {
                drawLayer.ShiftPosition(shiftX, shiftY);
            }
        }

        /// <summary>
        /// Gets the BitmapDescriptor of all the layers to be used in the Pin.Icon property.
        /// </summary>
        internal BitmapDescriptor GetBitmapDescriptor()
        {
            // After Normalize the smallest Left and Top are 0, so Width and Height cover every
            // layer. A zero width or height makes CreateBitmap throw.
            var bitmap = Bitmap.CreateBitmap(Width, Height, Bitmap.Config.Argb8888);
            var canvas = new Canvas(bitmap);
            foreach (var drawLayer in _drawLayers)
            {
                drawLayer.DrawOn(canvas);
            }

            return BitmapDescriptorFactory.FromBitmap(bitmap);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Text layers dispose their paint here, so the layers must not be drawn after this.
            foreach (var drawLayer in _drawLayers)
            {
                drawLayer.Dispose();
            }
        }
    }

    /// <summary>
    /// A class that allows you to create custom pin icons during runtime. Example of usage:
    /// <![CDATA[
    /// new PinIcon.Builder(cache)
    ///   .AddText("1", Color.White, 12, width / 2, height / 4, TextAlignment.Center, TextAlignment.Center)
    ///   .AnchorAt(12, 24)
    ///   .Build();
    /// ]]>
    /// You can see that the builders functions can be chained to create a simple, readable interface.
    ///
    /// Remember to always place the final anchor point, AFTER all the layers have been added.
    ///
    /// </summary>
    internal class PinIcon
    {
        /// <summary>
        /// The BitmapDescriptor to be used for Pin.Icon property.
        /// </summary>
        public BitmapDescriptor BitmapDescriptor { get; }

        /// <summary>
        /// Anchor position x relative to the size (width) of the icon (0 is left, 1 is right)
        /// </summary>
        public float AnchorX { get; }

        /// <summary>
        ///  Anchor position y relative to the size (height) of the icon (0 is top, 1 is bottom)
        /// </summary>
        public float AnchorY { get; }

        /// <summary>
        /// Calculates the anchor x and y to be used for Pin.AnchorX and Pin.AnchorY properties.
        /// </summary>
        private PinIcon(PinIconDrawLayers pinDrawLayers)
        {
            // Example: anchor (24, 48) on a 48x48 icon gives (0.5, 1.0), which is bottom center.
            AnchorX = (float)pinDrawLayers.AnchorPointX / pinDrawLayers.Width; // At the end we need the anchor to be relative to the size
            AnchorY = (float)pinDrawLayers.AnchorPointY / pinDrawLayers.Height;
            // The bitmap is drawn here in the constructor, so the cached icon no longer depends on
            // the builder's layers.
            BitmapDescriptor = pinDrawLayers.GetBitmapDescriptor();
        }

        /// <summary>
        /// A class that allows you to create custom pin icons during runtime.
        /// </summary>
        /// <remarks>
        /// Do not forget to set the anchor point at the end, when all layers are set because anchor
        /// point position will be calculated after normalizing the layers.
        /// </remarks>
        public class Builder : IDisposable
        {
            private readonly ICache _pinCache;
            private readonly InMemoryCacheEntryOptions _pinIconCacheOptions;
            private readonly PinIconDrawLayers _pinDrawLayers;
            private double _scale = 1; // All values are multiplied by this value. To grow or shrink the pin icon size.

            /// <summary>
            /// All draw commands can be chained.
            /// </summary>
            public Builder(ICache cache)
            {
                _pinCache = cache;
                // The expiration is absolute, so an entry is dropped ten minutes after it is
                // created, however often it is read.
                _pinIconCacheOptions = new InMemoryCacheEntryOptions()
                    .SetAbsoluteExpiration(TimeSpan.FromMinutes(10))
                    .SetPriority(InMemoryCacheItemPriority.Normal);
                _pinDrawLayers = new PinIconDrawLayers();
            }

            /// <summary>
            /// Only calls made after this use the new scale. Layers already added keep the old one,
            /// so call this first.
            /// </summary>
            public Builder SetScale(double scale)
            {
                _scale = scale;
                return this;
            }

            public Builder AnchorAt(int x, int y)
            {
                // Scaled and truncated the same way as the layers, so the anchor stays on the same
                // spot of the art.
                var scaledAnchorX = (int)(x * _scale);
                var scaledAnchorY = (int)(y * _scale);
                _pinDrawLayers.SetAnchorPoint(scaledAnchorX, scaledAnchorY);
                return this;
            }

            public Builder AddText(string text, Color textColor, float fontSize, int x, int y, TextAlignment horizontalTextAlignment, TextAlignment verticalTextAlignment)
            {
                // Needs a current activity. Positions follow _scale, but the font size is
                // converted by display density only and ignores _scale.
                var density = CrossCurrentActivity.Current.Activity.Resources.DisplayMetrics.Density;
                y = (int)(y * _scale);
                x = (int)(x * _scale);
                fontSize = (float) (fontSize * density);

                _pinDrawLayers.AddText(text, textColor, fontSize, x, y, horizontalTextAlignment, verticalTextAlignment);
                return this;
            }

            public Builder AddDrawable(Drawable drawable, Color tintColor, int x, int y, int width, int height)
            {
                Scale(ref x, ref y, ref width, ref height);
                _pinDrawLayers.AddDrawableLayer(drawable, tintColor, x, y, width, height);
                return this;
            }

            public Builder AddBitmap(Bitmap bitmap, int x, int y, int width, int height)
            {
                Scale(ref x, ref y, ref width, ref height);
                _pinDrawLayers.AddBitmapLayer(bitmap, x, y, width, height);
                return this;
            }

            public Builder AddCircle(Color color, int centerpointX, int centerpointY, int radius)
            {
                // Converted to a bounding box before scaling. For example, center (10, 10) with
                // radius 4 gives x 6, y 6, width 8, height 8.
                return AddOval(color, centerpointX - radius, centerpointY - radius,2 * radius, 2 * radius);
            }

            public Builder AddOval(Color color, int x, int y, int width, int height)
            {
                Scale(ref x, ref y, ref width, ref height);
                _pinDrawLayers.AddOvalLayer(color, x, y, width, height);
                return this;
            }

            public Builder AddBypass(int x, int y, int width, int height)
            {
                Scale(ref x, ref y, ref width, ref height);
                _pinDrawLayers.AddBypassLayer(x, y, width, height);
                return this;
            }

            private void Scale(ref int x, ref int y, ref int width, ref int height)
            {
                // Casting truncates toward zero. For example, with scale 1.5, 5 becomes 7 rather
                // than 7.5.
                x = (int)(x * _scale);
                y = (int)(y * _scale);
                width = (int)(width * _scale);
                height = (int)(height * _scale);
            }

            public PinIcon Build()
            {
                // Normalizing before hashing makes layouts that differ only by an overall offset
                // share one cache key.
                _pinDrawLayers.Normalize();

                var cacheKey = _pinDrawLayers.GetHashCode();
                // On a cache hit the factory does not run and the icon cached under that key is
                // returned.
                return _pinCache.GetOrCreate(cacheKey, () =>
                {
                    return new PinIcon(_pinDrawLayers);
                }, _pinIconCacheOptions);
            }

            /// <inheritdoc />
            public void Dispose()
            {
                // Safe after Build, because PinIcon has already rendered its bitmap.
                _pinDrawLayers.Dispose();
            }
        }
    }
}
