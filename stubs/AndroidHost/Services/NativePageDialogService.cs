// A stand-in for the Android input dialog on this machine: a prompt on the screen, answered with
// type and tap.
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Services;
using Xamarin.Forms;

namespace AndroidHost
{
    public sealed class NativePageDialogService : INativePageDialogService
    {
        public Task<string> ShowInputDialog(string title, string text, string ok, string cancel)
        {
            var result = new TaskCompletionSource<string>();
            string value = null;
            Device.BeginInvokeOnMainThread(() => MainActivity.Current.Screen.Show(
                new Dialog(title, text, new[] { ok, cancel }, pressed =>
                {
                    if (pressed != null && pressed == ok)
                        result.SetResult(value ?? string.Empty);
                    else
                        result.SetCanceled();
                })
                {
                    Field = "input",
                    SetValue = v => value = v,
                    GetValue = () => value
                }));
            return result.Task;
        }
    }
}
