using Lantedor.Mobile.Core.Container;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Mobile.Windows.Controls.Template;

namespace Lantedor.SecurityCenterMobile.Common
{
    public partial class App
    {
        /// <summary>
        /// Puts the theme's resources in place, then opens on the main frame, which goes on to
        /// sign-in and shows once signed on; then puts in place the views the drawer and the
        /// widgets show each view model through (the view whose AttachedViewModel names it, in
        /// the catalog's assemblies).
        /// </summary>
        protected override async void OnInitialized()
        {
            base.OnInitialized();
            Container.Resolve<IThemeService>().Init();
            await NavigationService.NavigateAsync(
                $"/{Pages.MainFrame.Id}",
                new Pages.Startup.Parameters { Startup = true, AutoSignIn = true });
            var locator = Container.Resolve<IViewLocatorService>();
            await locator.RefreshViews();
            var views = new ViewLocatorTemplateSelector();
            foreach (var view in locator.Views)
                views.AddMapping(view.ViewModelType, view.ViewType);
            Resources["ViewLocatorTemplateSelector"] = views;
        }
    }
}
