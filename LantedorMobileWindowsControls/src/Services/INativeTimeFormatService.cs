/*
 * Single check that returns true when the native time format is 24-hour.
 */
namespace Lantedor.Mobile.Windows.Controls.Services
{
    public interface INativeTimeFormatService
    {
        bool CheckIs24TimeFormat();
    }
}
