// A stand-in for the Android toast on this machine: the message is a line on the screen.
using Lantedor.Mobile.Core.Services;

namespace AndroidHost
{
    public sealed class ToastMessageService : IToastMessageService
    {
        public void DisplayLongToast(string message) => MainActivity.Current?.Screen.WriteLine("toast: " + message);

        public void DisplayShortToast(string message) => MainActivity.Current?.Screen.WriteLine("toast: " + message);
    }
}
