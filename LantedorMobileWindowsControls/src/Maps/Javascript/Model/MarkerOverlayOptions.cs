/*
 * Field bag for an overlay drawn over a marker pin. It holds a position, CSS class, image key or
 * base64 image, text, colors and sizes, and does nothing with them.
 */
using System;
using Lantedor.Mobile.Windows.Controls.Maps.Javascript.Options.Enums;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.Model
{
    public class MarkerOverlayOptions
    {
        public ControlPosition Position;
        public string ClassName;
        public string Key;
        public string Base64;
        public double ImgSize;
        public string Text;
        public string Color;
        public String BackgroundColor;
        public String BorderColor;
        public double IconSize;
        public double Size;
        public double BorderThickness;
    }
}
