/*
 * Code-behind for a Xamarin.Forms page whose layout is defined in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Application.Pages.Settings.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdvancedSettingsPage : ContentPage
    {
        public AdvancedSettingsPage()
        {
            // Builds the page's content from its XAML; without this call the page would show
            // nothing.
            InitializeComponent();
        }
    }
}
