using Android.Content;
using Android.Graphics;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.UI.Renderers;
using Plugin.CurrentActivity;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;
using Paint = Android.Graphics.Paint;

namespace Lantedor.Mobile.UI.Android.Renderers
{
    /// <inheritdoc />
    internal sealed class ImageCircleRenderer : ExtendedImageRenderer
    {
        #region Constructors

        public ImageCircleRenderer(Context context) : base(context)
        {
        }

        #endregion

        /// <inheritdoc />
        public override void Draw(Canvas canvas)
        {
            try
            {
                // Defines all the circle properties creating a Path which can be clipped
                // to nicely display our rouded image
                int widthCenter = Width / 2;
                int heightCenter = Height / 2;
                int radius = Math.Min(Width, Height) / 2;
                // Radius is shrunk by half the stroke width; for a 100x80 view the radius is 40 -
                // 5 = 35.
                int strokeWidth = 10;
                radius -= strokeWidth / 2;

                // Creates the round clip Path
                Path roundPath = new Path();
                roundPath.AddCircle(widthCenter, heightCenter, radius, Path.Direction.Ccw);

                // Clip the canvas with our round Path then pass it as a new one
                // to be drawn by the parent
                canvas.Save();
                // Clipping before the base draw makes the image itself round.
                canvas.ClipPath(roundPath);

                base.Draw(canvas);

                // Restore the canvas to his initial state to make sure it has no
                // impact on any other renderer/control
                canvas.Restore();

                // Add a border around our circle image with user-defined information
                roundPath = new Path();
                roundPath.AddCircle(widthCenter, heightCenter, radius, Path.Direction.Ccw);

                Paint paintBorder = new Paint
                {
                    AntiAlias = true,
                    StrokeWidth = 2 * GetDensity(),
                };
                paintBorder.SetStyle(Paint.Style.Stroke);
                paintBorder.Color = (Element as ImageCircle).BorderColor.ToAndroid();

                // Draw our border then dispose our Path and Paint objects
                canvas.DrawPath(roundPath, paintBorder);
                paintBorder?.Dispose();
                paintBorder = null;

                roundPath?.Dispose();
                roundPath = null;
            }
            catch (Exception)
            {
                // If something wrong happened, invoke a cleanup then default drawing behavior
                // which will yield a rectangular image
                canvas.Restore();
                base.Draw(canvas);
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Image.SourceProperty.PropertyName)
            {
                // A new source triggers a redraw so the clip applies to the new image.
                this.RefreshDrawableState();
            }
        }

        /// <inheritdoc />
        protected override void SetTint()
        {
        }

        #region Private Methods

        private float GetDensity() => CrossCurrentActivity.Current.Activity.Resources.DisplayMetrics.Density;

        #endregion
    }
}
