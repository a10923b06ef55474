/*
 * Names the four sides a value can point to.
 */
namespace Lantedor.Mobile.Windows.Controls.Converters
{
    public enum Direction
    {
        Left,
        Top,
        Right,
        Bottom,
    }
}
