/*
 * Exposes one read-only switch telling whether animations are turned on.
 */
namespace Lantedor.Mobile.Windows.Controls.Helpers
{
    public interface IAnimationSettings
    {
        bool AnimationsEnabled { get; }
    }
}
