/*
 * Four directions a slide animation can take, two horizontal and two vertical.
 */
namespace Lantedor.Mobile.Windows.Controls.Behaviors
{
    public enum SlideDirection
    {
        Left,
        Right,
        Up,
        Down
    }
}
