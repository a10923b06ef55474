using Lantedor.Mobile.Core.Container;
using Lantedor.Mobile.Interfaces;
using Lantedor.Mobile.Windows.Controls.Services;

namespace Lantedor.SecurityCenterMobile.Common
{
    public partial class App
    {
        /// <summary>
        /// Puts the theme's resources in place, then opens on the main frame, which goes on to
        /// sign-in and shows once signed on.
        /// </summary>
        protected override async void OnInitialized()
        {
            base.OnInitialized();
            Container.Resolve<IThemeService>().Init();
            await NavigationService.NavigateAsync(
                $"/{Pages.MainFrame.Id}",
                new Pages.Startup.Parameters { Startup = true, AutoSignIn = true });
        }
    }
}
