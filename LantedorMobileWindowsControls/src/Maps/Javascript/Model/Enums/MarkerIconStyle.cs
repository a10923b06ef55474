/*
 * Two marker icon looks: a pin or a circle.
 */
namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.Model.Enums
{
    public enum MarkerIconStyle
    {
        Pin,
        Circle
    }
}
