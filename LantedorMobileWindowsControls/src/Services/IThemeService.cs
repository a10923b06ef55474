/*
 * Exposes one parameterless Init method; the interface declares nothing else.
 */
namespace Lantedor.Mobile.Windows.Controls.Services
{
    public interface IThemeService
    {
        void Init();
    }
}
