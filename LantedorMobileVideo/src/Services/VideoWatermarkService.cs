/*
 * Draws the current user's name as a rotated, semi-transparent watermark, either as a transparent
 * overlay image of a requested size or burned into encoded image bytes. Settings come from the
 * client's advanced settings, read when the service is built while logged on and again on each
 * Connected event. The three show flags tell callers where to apply the watermark, and
 * ShowConditionsChanged announces each refresh. Until a user name has been loaded, CreateWatermark
 * returns null, and Dispose detaches the connection handler.
 */
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Sdk.Rest.Client.Helpers;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.Services
{
    internal class VideoWatermarkService : IVideoWatermarkService, IDisposable
    {
        #region Fields

        /// <summary>
        /// Shared by every paint this class creates; a null family name asks SkiaSharp for its
        /// default family in bold.
        /// </summary>
        private static readonly SKTypeface Font = SKTypeface.FromFamilyName(null, SKFontStyle.Bold);

        private readonly IWorkspaceSecurityCenterClient _scClient;
        private string _currentUsername;

        #endregion Fields

        #region Properties

        public bool ShowWhenVideoIsLive { get; private set; }

        public bool ShowWhenVideoIsInPlayback { get; private set; }

        public bool ShowInSnapshot { get; private set; }

        #endregion Properties

        #region Event Handlers

        public event EventHandler ShowConditionsChanged;

        #endregion Event Handlers

        #region Constructors

        public VideoWatermarkService(IWorkspaceSecurityCenterClient scClient)
        {
            _scClient = scClient;

            // Loads settings right away when already logged on. Later connections refresh them
            // through OnScClientConnected, and failures are only traced.
            if (_scClient.IsLoggedOn)
            {
                UpdateWatermarkAsync().OnException(exc => Application.Current.Trace("Exception while trying to update watermark values", exc)).FireAndForget();
            }

            _scClient.Connected += OnScClientConnected;
        }

        #endregion Constructors

        #region Watermark Properties


        /// <summary>
        /// Defaults used until valid advanced settings replace them: 30 degrees of rotation, 0.2
        /// opacity and white text.
        /// </summary>
        private double _watermarkRotation = 30d;

        private double _watermarkOpacity = 0.2;

        private Color _watermarkColor = Color.White;

        #endregion Watermark Properties

        #region Methods


        /// <summary>
        /// The size is truncated to whole pixels, so 1920.7 by 1080.4 becomes 1920 by 1080.
        /// </summary>
        public SKImageImageSource CreateWatermark(Size size)
        {
            if (string.IsNullOrWhiteSpace(_currentUsername))
            {
                return null;
            }
            return ApplyWatermark((int)size.Width, (int)size.Height, _watermarkColor, _watermarkOpacity, _watermarkRotation, _currentUsername);
        }

        public byte[] ApplyWatermark(byte[] image)
        {
            if (image != null)
            {
                // Uses whatever user name has been loaded; no username check is made here, unlike
                // in CreateWatermark.
                return ApplyWatermarkToImage(image, _currentUsername);
            }
            return image;
        }

        public void Dispose()
        {
            _scClient.Connected -= OnScClientConnected;
        }

        private byte[] ApplyWatermarkToImage(byte[] image, string text)
        {
            // The text is drawn on a separate transparent bitmap of the same size, which is then
            // drawn over the decoded image. This way the rotation never touches the source pixels.
            var bitmap = SKBitmap.Decode(image);
            var canvas = new SKCanvas(bitmap);
            var imageWidth = bitmap.Width;
            var imageHeight = bitmap.Height;
            canvas.ResetMatrix();
            var surface = new SKBitmap(new SKImageInfo(imageWidth, imageHeight));
            var surfaceCanvas = new SKCanvas(surface);
            var color = CreateColor(_watermarkColor, _watermarkOpacity);

            // The padding spaces are measured with the text, leaving a margin at each end when the
            // font is fitted.
            text = $" {text} ";

            var textSize = GetFontSize(text, imageWidth, imageHeight, _watermarkRotation, Font);
            var watermarkPaint = CreateBrush(textSize, color);
            surfaceCanvas.Clear();
            watermarkPaint.GetFontMetrics(out var metrics);
            surfaceCanvas.RotateDegrees((float)_watermarkRotation, bitmap.Width / 2f, bitmap.Height / 2f);
            // Centred horizontally by TextAlign.Center; the baseline is placed at the vertical
            // centre plus the font descent.
            surfaceCanvas.DrawText(text, bitmap.Width / 2f, bitmap.Height / 2f + metrics.Descent, watermarkPaint);
            canvas.DrawBitmap(surface, 0, 0);

            // Let the "canvas" render the image
            canvas.Flush();

            var watermarkedImage = SKImage.FromBitmap(bitmap);
            var toReturn = watermarkedImage.Encode().ToArray();
            watermarkedImage.Dispose();
            canvas.Dispose();
            surfaceCanvas.Dispose();
            surface.Dispose();
            watermarkPaint.Dispose();
            bitmap.Dispose();
            return toReturn;
        }

        /// <summary>
        /// Builds a transparent bitmap holding only the rotated text, for display as a layer above
        /// the video.
        /// </summary>
        private SKImageImageSource ApplyWatermark(int width, int height, Color watermarkColor, double opacity, double rotation, string text)
        {
            var bitmap = new SKBitmap(new SKImageInfo(width, height));
            var canvas = new SKCanvas(bitmap);
            var color = CreateColor(watermarkColor, opacity);

            text = $" {text} ";

            var textSize = GetFontSize(text, width, height, rotation, Font);
            var watermarkPaint = CreateBrush(textSize, color);
            watermarkPaint.GetFontMetrics(out var metrics);
            canvas.Clear();
            canvas.RotateDegrees((float)rotation, width / 2f, height / 2f);
            canvas.DrawText(text, width / 2f, height / 2f + metrics.Descent, watermarkPaint);

            var result = new SKImageImageSource
            {
                Image = SKImage.FromBitmap(bitmap)
            };
            bitmap.Dispose();
            canvas.Dispose();
            watermarkPaint.Dispose();
            return result;
        }

        private async Task UpdateWatermarkAsync()
        {
            if (_scClient == null)
            {
                return;
            }

            // The flags are set and announced before the early return, so listeners learn about a
            // refresh even when every flag is off.
            ShowWhenVideoIsLive = _scClient.AdvancedSettings.ContainsKeyWithValue("CameraWatermarkLive", true);
            ShowWhenVideoIsInPlayback = _scClient.AdvancedSettings.ContainsKeyWithValue("CameraWatermarkPlayback", true);
            ShowInSnapshot = _scClient.AdvancedSettings.ContainsKeyWithValue("CameraWatermarkSnapshot", true);

            ShowConditionsChanged?.Invoke(this, null);

            if (!ShowWhenVideoIsLive && !ShowWhenVideoIsInPlayback && !ShowInSnapshot)
            {
                return;
            }

            if (_scClient.AdvancedSettings.TryGetValue<double>("CameraWatermarkOpacity", out var watermarkOpacity))
            {
                // An out-of-range opacity is ignored and the previous value is kept; the same
                // applies to rotation outside -360 to 360.
                if (watermarkOpacity >= 0 && watermarkOpacity <= 1)
                {
                    _watermarkOpacity = watermarkOpacity;
                }
            }

            if (_scClient.AdvancedSettings.TryGetValue("CameraWatermarkRotation", out double watermarkRotation))
            {
                if (watermarkRotation >= -360 && watermarkRotation <= 360)
                {
                    _watermarkRotation = watermarkRotation;
                }
            }

            if (_scClient.AdvancedSettings.TryGetValue("CameraWatermarkColor", out string watermarkColor))
            {
                try
                {
                    var colorConverter = new ColorTypeConverter();
                    _watermarkColor = (Color)colorConverter.ConvertFromInvariantString(watermarkColor);
                }
                catch (Exception)
                {
                    // Ignored: it means the value is malformed, we will use our default
                }
            }

            // The user name is fetched last and only when at least one flag is on. A null user
            // leaves the previous name in place.
            var currentUser = await _scClient.GetEntityAsync<Sdk.Rest.Client.Client.Model.UserEntity>(_scClient.IdentityClaims.UserId);
            if (currentUser != null)
            {
                _currentUsername = currentUser.Name;
            }
        }

        private static SKPaint CreateBrush(float fontSize, SKColor color)
        {
            var watermarkPaint = new SKPaint
            {
                Typeface = Font,
                TextSize = fontSize,
                TextAlign = SKTextAlign.Center,
                IsAntialias = true,
                Color = color
            };
            return watermarkPaint;
        }

        /// <summary>
        /// Computes the length the text's centre line needs in order to span the image at the given
        /// angle, then shrinks the font from 400 in steps of 5. For 1920 by 1080 at 30 degrees,
        /// alpha is about 29.4 degrees. Because 30 lies outside both edge ranges, the required
        /// width is 1080 / sin 30° = 2160. The loop first measures at 395, stops at the first size
        /// narrower than that, and never goes below 10.
        /// </summary>
        private float GetFontSize(string text, int width, int height, double rotation, SKTypeface font)
        {
            var fontSize = 400f;
            var rotationAbs = rotation.ToAbsValue();
            var hypothenuse = rotationAbs.DegreesToRadians();
            var alpha = Math.Atan(height / 2d / (width / 2d));
            var angleDegree = alpha.RadiansToDegrees();
            double requiredTextWidth;
            // Angles within alpha of 0 or 180 hit the left and right edges, so width is divided by
            // the cosine; other angles hit the top and bottom, so height is divided by the sine.
            if (rotationAbs % 180 <= angleDegree || rotationAbs % 180 >= 180 - angleDegree)
            {
                var cosHypothenuse = Math.Cos(hypothenuse);
                requiredTextWidth = (width / cosHypothenuse).ToAbsValue();
            }
            else
            {
                var sinHypothenus = Math.Sin(hypothenuse);
                requiredTextWidth = (height / sinHypothenus).ToAbsValue();
            }

            double textWidth;
            do
            {
                fontSize -= 5;
                var watermarkPaint = new SKPaint
                {
                    Typeface = font,
                    TextSize = fontSize,
                    TextAlign = SKTextAlign.Center
                };
                textWidth = watermarkPaint.MeasureText(text);
            } while (textWidth >= requiredTextWidth && fontSize > 10);

            return fontSize;
        }

        private static SKColor CreateColor(Color color, double opacity)
        {
            var toReturn = color.ToSKColor();
            // Opacity is scaled onto a byte alpha, so 0.2 gives (byte)51 and 1 gives 255.
            toReturn = toReturn.WithAlpha((byte)(opacity * 255));
            return toReturn;
        }

        private void OnScClientConnected(object sender, ConnectedEventArgs e)
        {
            UpdateWatermarkAsync().OnException(exc => Application.Current.Trace("Exception while trying to update watermark values", exc)).FireAndForget();
        }

        #endregion Methods
    }
}
