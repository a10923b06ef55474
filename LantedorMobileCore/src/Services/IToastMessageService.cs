/*
 * Displays a toast message for either a long or a short duration.
 */
namespace Lantedor.Mobile.Core.Services
{
    public interface IToastMessageService
    {
        void DisplayLongToast(string message);
        void DisplayShortToast(string message);
    }
}
