// A stand-in for the Android custom tab that signs in on this machine: the sign-in address opens
// in the phone's browser (a `web:` line), and the address it ends on is typed into a prompt on the
// screen.
using System;
using System.Threading;
using System.Threading.Tasks;
using IdentityModel.OidcClient.Browser;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AndroidHost
{
    public sealed class DesktopBrowser : IdentityModel.OidcClient.Browser.IBrowser
    {
        public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
        {
            await Launcher.OpenAsync(options.StartUrl);

            var result = new TaskCompletionSource<BrowserResult>();
            string address = null;
            Device.BeginInvokeOnMainThread(() => MainActivity.Current.Screen.Show(
                new Dialog("Sign in", options.StartUrl, new[] { "OK", "Cancel" }, pressed => result.TrySetResult(
                    pressed == "OK" && !string.IsNullOrEmpty(address)
                        ? new BrowserResult { ResultType = BrowserResultType.Success, Response = address }
                        : new BrowserResult { ResultType = BrowserResultType.UserCancel }))
                {
                    Field = "address",
                    SetValue = v => address = v,
                    GetValue = () => address
                }));
            using (cancellationToken.Register(() => result.TrySetResult(new BrowserResult { ResultType = BrowserResultType.UserCancel })))
                return await result.Task;
        }
    }
}
