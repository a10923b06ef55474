/*
 * Draws one curved filled shape on each of two SkiaSharp canvases, the right one a mirror image of
 * the left, both filled with the BgColor bindable property. Each paint handler clears its canvas,
 * moves the origin in pixels, scales by the device density from DeviceMetricsService, then fills
 * the same 24-by-40 SVG path.
 */
using Lantedor.Mobile.Core.Services;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Controls
{
    public partial class BezierContentView
    {
        public BezierContentView()
        {
            InitializeComponent();
        }

        void OnLeftCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;
            canvas.Clear();
            // Translate is applied before Scale, so the offset is multiplied by density by hand to
            // work in pixels. With density 2, the path spans pixels 32 to 80 horizontally.
            canvas.Translate(16 * (float)DeviceMetricsService.Instance.DeviceDensity, 0);
            canvas.Scale((float)DeviceMetricsService.Instance.DeviceDensity);
            // Xamarin Color channels run from 0 to 1 and are scaled to bytes by truncation, so 0.5
            // becomes 127.
            canvas.DrawPath(
                SKPath.ParseSvgPathData("M 10.3945 9.48571C 12.3267 3.81356 17.6545 0 23.6467 0L 24 0L 24 40L 0 40L 10.3945 9.48571Z"),
                new SKPaint
                {
                    Style = SKPaintStyle.Fill,
                    Color = new SKColor((byte)(BgColor.R * 255), (byte)(BgColor.G * 255), (byte)(BgColor.B * 255), (byte)(BgColor.A * 255))
                });
        }

        void OnRightCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;
            canvas.Clear();
            canvas.Translate(24 * (float)DeviceMetricsService.Instance.DeviceDensity, 0);
            canvas.Scale((float)DeviceMetricsService.Instance.DeviceDensity);
            // The flip comes after the density scale, so path x 0 to 24 maps to pixels 24·density
            // down to 0, drawing the left shape reversed.
            canvas.Scale(-1, 1);
            canvas.DrawPath(
                SKPath.ParseSvgPathData("M 10.3945 9.48571C 12.3267 3.81356 17.6545 0 23.6467 0L 24 0L 24 40L 0 40L 10.3945 9.48571Z"),
                new SKPaint
                {
                    Style = SKPaintStyle.Fill,
                    Color = new SKColor((byte)(BgColor.R * 255), (byte)(BgColor.G * 255), (byte)(BgColor.B * 255), (byte)(BgColor.A * 255))
                });
        }


        /// <summary>
        /// The default is transparent, so both shapes are invisible until a color is set.
        /// </summary>
        public static BindableProperty BgColorProperty = BindableProperty.Create("BgColor", typeof(Color), typeof(BezierContentView), Color.Transparent, BindingMode.TwoWay);
        public Color BgColor
        {
            get { return (Color)GetValue(BgColorProperty); }
            set { SetValue(BgColorProperty, value); }
        }
    }
}
