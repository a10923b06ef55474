/*
 * Describes a text label drawn on a map. It covers size, background, border, opacity, font style,
 * text color, alignment and shadow, all read-only and using Xamarin.Forms Color and Thickness
 * types.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using Xamarin.Forms;

namespace Lantedor.Mobile.Interfaces.Maps
{
    public interface ITextMapObject : ISourceMapObject
    {
        double Width { get; }
        double Height { get; }
        Color Background { get; }

        Color BorderColor { get; }
        Thickness BorderThickness { get; }

        double Opacity { get; }

        string FontFamily { get; }
        bool FontIsBold { get; }
        bool FontIsItalic { get; }
        bool FontIsUnderline { get; }
        double FontSize { get; }

        Color Foreground { get; }

        string Text { get; }
        /// <summary>
        /// Alignment is a plain string, so its type does not limit which values are accepted.
        /// </summary>
        string TextAlignment { get; }

        bool IsShadowDisplayed { get; }
    }
}
