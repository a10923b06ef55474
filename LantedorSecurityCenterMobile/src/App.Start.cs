using Lantedor.Mobile.Interfaces;

namespace Lantedor.SecurityCenterMobile.Common
{
    public partial class App
    {
        /// <summary>
        /// Opens on the main frame, which goes on to sign-in and shows once signed on.
        /// </summary>
        protected override async void OnInitialized()
        {
            base.OnInitialized();
            await NavigationService.NavigateAsync(
                $"/{Pages.MainFrame.Id}",
                new Pages.Startup.Parameters { Startup = true, AutoSignIn = true });
        }
    }
}
