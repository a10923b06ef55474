/*
 * Dark is explicitly 0, so an uninitialized or default Theme value is Dark.
 */
namespace Lantedor.Mobile.Windows.Controls.Services
{
    public enum Theme
    {
        Dark = 0,
        Light = 1,
    }
}
