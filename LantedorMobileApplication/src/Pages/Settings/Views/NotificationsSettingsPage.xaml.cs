/*
 * Code-behind for a Xamarin.Forms page whose layout comes entirely from XAML compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Application.Pages.Settings.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsSettingsPage : ContentPage
    {
        public NotificationsSettingsPage()
        {
            // Creates the XAML-declared controls; named elements stay null until this call.
            InitializeComponent();
        }
    }
}
