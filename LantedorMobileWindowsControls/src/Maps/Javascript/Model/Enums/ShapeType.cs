/*
 * Shape kinds: ellipse, rectangle, polygon and line.
 */
namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.Model.Enums
{
    public enum ShapeType
    {
        Ellipse,
        Rectangle,
        Polygon,
        Line
    }
}
