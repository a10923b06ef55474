/*
 * Coordinate reference system choices, handled in JSON by EnumToStringConverter.
 */
using Lantedor.Mobile.UI.Core.Converters;
using Newtonsoft.Json;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.Options.Enums
{
    [JsonConverter(typeof(EnumToStringConverter))]
    public enum CRS
    {
        Earth,
        Image,
        GeoImage
    }
}
