// A stand-in for the Android service that draws the icon font's glyphs as images: the glyph of an
// icon is drawn with SkiaSharp, in the font this machine has, into a square PNG.
using System.IO;
using Lantedor.Enums;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Resources;
using SkiaSharp;

namespace AndroidHost
{
    public sealed class ScFontIconService : IScFontIconService
    {
        public BufferedImage GetBufferedImage(Icons icon, int fontSize = 96)
        {
            using var bitmap = new SKBitmap(fontSize, fontSize);
            using (var canvas = new SKCanvas(bitmap))
            using (var paint = new SKPaint { TextSize = fontSize * 0.8f, IsAntialias = true, TextAlign = SKTextAlign.Center })
            {
                canvas.DrawText(IconExtension.GetIcon(icon) ?? "", fontSize / 2f, fontSize * 0.8f, paint);
            }
            var stream = new MemoryStream();
            bitmap.Encode(stream, SKEncodedImageFormat.Png, 100);
            stream.Position = 0;
            return ResourcesProvider.AddBufferedImage($"icons/{icon}_{fontSize}.png", stream);
        }
    }
}
