/*
 * Map control corners handled in JSON by EnumToStringConverter; each member carries a Text
 * attribute with a lower-case, space-separated name such as "top left".
 */
using Lantedor.Mobile.Core.Attributes;
using Lantedor.Mobile.UI.Core.Converters;

using Newtonsoft.Json;
using Xamarin.Forms.Maps;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.Options.Enums
{
    [JsonConverter(typeof(EnumToStringConverter))]
    public enum ControlPosition
    {
        [Text("top left")]
        TopLeft,
        [Text("top right")]
        TopRight,
        [Text("bottom left")]
        BottomLeft,
        [Text("bottom right")]
        BottomRight,
    }
}
