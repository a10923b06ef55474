using Lantedor.Mobile.Interfaces;

namespace Lantedor.SecurityCenterMobile.Common
{
    public partial class App
    {
        /// <summary>
        /// Opens on the start page in a navigation page; the start page goes on to sign-in.
        /// </summary>
        protected override async void OnInitialized()
        {
            base.OnInitialized();
            await NavigationService.NavigateAsync(
                $"/{Pages.Navigation.Id}/{Pages.Startup.Id}",
                new Pages.Startup.Parameters { Startup = true, AutoSignIn = true });
        }
    }
}
