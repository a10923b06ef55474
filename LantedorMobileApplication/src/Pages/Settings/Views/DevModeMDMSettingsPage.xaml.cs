/*
 * Code-behind for a page whose XAML is compiled at build time; the constructor just builds its
 * markup.
 */
namespace Lantedor.Mobile.Application.Pages.Settings.Views
{
    using Lantedor.Mobile.UI.Core.Components;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DevModeMDMSettingsPage : ExtendedContentPage
    {
        public DevModeMDMSettingsPage()
        {
            // Generated from the XAML file; skipping it leaves the page without its declared
            // elements.
            InitializeComponent();
        }
    }
}
