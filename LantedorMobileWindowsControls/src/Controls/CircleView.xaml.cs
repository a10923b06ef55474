/*
 * Draws a filled circle centred on a SkiaSharp canvas. The paint handler reads the bindable
 * FillColor and Radius at draw time, so each repaint uses their current values.
 */
using SkiaSharp;
using Xamarin.Forms;
using SkiaSharp.Views.Forms;

namespace Lantedor.Mobile.Windows.Controls.Controls
{
    public partial class CircleView : Mobile.UI.Core.Components.ExtendedContentView
    {
        public static BindableProperty FillColorProperty = BindableProperty.Create("FillColor", typeof(Color),
        typeof(CircleView), Color.White, BindingMode.TwoWay);

        public Color FillColor
        {
            get => (Color)GetValue(FillColorProperty);
            set => SetValue(FillColorProperty, value);
        }

        public static BindableProperty RadiusProperty = BindableProperty.Create("Radius", typeof(float),
            typeof(CircleView), 10f, BindingMode.TwoWay);

        public float Radius
        {
            get => (float)GetValue(RadiusProperty);
            set => SetValue(RadiusProperty, value);
        }

        public CircleView()
        {
            InitializeComponent();
        }

        private void OnCanvasPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;

            // Erasing the previous frame first means a smaller radius or a new colour leaves no
            // pixels from the last draw.
            canvas.Clear();

            SKPaint paint = new SKPaint { Style = SKPaintStyle.Fill, Color = FillColor.ToSKColor() };

            // The centre uses integer division on the surface's pixel size. For example, a width
            // of 101 gives x = 50. Radius is in those same surface pixels.
            canvas.DrawCircle(info.Width / 2, info.Height / 2, Radius, paint);
        }
    }
}
