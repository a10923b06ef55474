/*
 * Kinds of objects drawn on the map: markers, shapes, text, images and geolocation.
 */
namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.Model.Enums
{
    public enum MapObjectCategory
    {
        Marker,
        Shape,
        Text,
        Image,
        Geolocation
    }
}
