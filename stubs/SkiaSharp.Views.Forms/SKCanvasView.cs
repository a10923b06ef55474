// A stand-in for SkiaSharp.Views.Forms' SKCanvasView over the served SkiaSharp: the view paints
// into a SkiaSharp surface of its own size, through its PaintSurface handlers.
using System;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }

        public SKImageInfo Info { get; }
    }

    public class SKCanvasView : View
    {
        SKSurface _surface;
        SKImageInfo _info;

        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        /// <summary>
        /// Paints again now. The surface is kept between paints, as a screen keeps its last
        /// frame, and made anew when the view's size changes.
        /// </summary>
        public void InvalidateSurface()
        {
            var info = new SKImageInfo(Math.Max(1, (int)Math.Ceiling(Width)), Math.Max(1, (int)Math.Ceiling(Height)));
            if (_surface == null || info.Width != _info.Width || info.Height != _info.Height)
            {
                _surface?.Dispose();
                _surface = SKSurface.Create(info);
                _info = info;
            }
            PaintSurface?.Invoke(this, new SKPaintSurfaceEventArgs(_surface, info));
            _surface.Canvas.Flush();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (width > 0 && height > 0)
                InvalidateSurface();
        }
    }
}
