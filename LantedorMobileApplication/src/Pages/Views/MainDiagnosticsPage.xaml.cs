/*
 * Code-behind for a tabbed page whose XAML is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Application.Pages.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainDiagnosticsPage : Xamarin.Forms.TabbedPage
    {
        public MainDiagnosticsPage()
        {
            // Builds the page's tabs from its XAML markup.
            InitializeComponent();
        }
    }
}
