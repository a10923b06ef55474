/*
 * Builds the side menu page's XAML-defined controls, then registers a handler with
 * MainPageAppearanceService so the page is notified when the main page's appearance changes.
 */
using Lantedor.Mobile.Application.Pages.Menu.ViewModels;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms.Xaml;
using Lantedor.Mobile.Application.Menu;
using Lantedor.Mobile.Application.Interfaces;
using Xamarin.Essentials;

namespace Lantedor.Mobile.Application.Pages.Menu.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SideMenuPage : ExtendedContentPage
    {
        public SideMenuPage()
        {
            // Creates the controls declared in the page's XAML, which the XamlCompilation
            // attribute compiles at build time.
            InitializeComponent();

            // Subscribe to the MainPage's appearance changed event for explicit style
            MainPageAppearanceService.AddMainPageAppearanceChangedHandler(OnMainPageAppearanceChanged);
        }
    }
}
