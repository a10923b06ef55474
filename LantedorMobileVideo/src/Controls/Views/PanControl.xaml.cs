namespace Lantedor.Mobile.Video.Controls.Views
{
    using Lantedor.Mobile.Core.Services;
    using Lantedor.Mobile.UI.Core.Components;
    using SkiaSharp;
    using SkiaSharp.Views.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// Defines a pan indicator component drawn on a canvas.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PanControl : ExtendedContentView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PanControl"/> class.
        /// </summary>
        public PanControl()
        {
            // The XAML attaches OnTopCanvasViewPaintSurface to the canvas by name, so renaming it
            // requires the same change there.
            InitializeComponent();
        }

        /// <summary>
        /// Handles the paint surface event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="SKPaintSurfaceEventArgs"/> instance containing the event data.</param>
        private void OnTopCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            var info = args.Info;
            var surface = args.Surface;
            var canvas = surface.Canvas;

            // Clears to transparent so each repaint starts from an empty surface rather than
            // drawing over the last frame.
            canvas.Clear();
            // The path is drawn in device-independent units, but the surface is in pixels. At
            // density 3, the shape of about 49 by 69 units covers roughly 148 by 207 pixels.
            canvas.Scale((float)DeviceMetricsService.Instance.DeviceDensity);
            canvas.DrawPath(
                SKPath.ParseSvgPathData(
                    @"M 22.5176 2.12132C 23.6892 0.949747 25.5886 0.949747 26.7602 2.12132L 48.3991 23.7602C 48.9617 24.3228 49.2778 25.0859 49.2778 25.8815L 49.2778 60.9889C 49.2778 65.4072 45.6961 68.9889 41.2778 68.9889L 8 68.9889C 3.58172 68.9889 0 65.4072 0 60.9889L 0 25.8815C 0 25.0859 0.31607 24.3228 0.87868 23.7602L 22.5176 2.12132Z"),
                new SKPaint()
                {
                    Style = SKPaintStyle.Fill,
                    Color = SKColors.Red
                });
        }
    }
}
