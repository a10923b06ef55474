/*
 * Constructs the login page as a modal content page whose layout is compiled from XAML.
 */
using Lantedor.Mobile.Windows.Controls.Controls;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Application.Pages.Login.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ModalContentPage
    {
        public LoginPage()
        {
            // Loads the XAML layout and assigns named controls, so it must run before they are
            // used.
            InitializeComponent();
        }
    }
}
