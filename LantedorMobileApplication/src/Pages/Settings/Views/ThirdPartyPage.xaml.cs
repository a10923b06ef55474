/*
 * Code-behind for a compiled XAML third-party page; its constructor only loads the markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Application.Pages.Settings.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThirdPartyPage : ContentPage
    {
        public ThirdPartyPage()
        {
            InitializeComponent();
        }
    }
}
