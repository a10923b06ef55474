/*
 * Opens a URI in the platform's preferred browser mode with the title hidden, and completes when
 * the Essentials open call completes.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Lantedor.Mobile.Core.Services
{
    class BrowserService :IBrowserService
    {
        public async Task OpenUriAsync(Uri uri)
        {
            await Browser.OpenAsync(uri, new BrowserLaunchOptions() { LaunchMode = BrowserLaunchMode.SystemPreferred,
                                                                      TitleMode = BrowserTitleMode.Hide });
        }
    }
}
