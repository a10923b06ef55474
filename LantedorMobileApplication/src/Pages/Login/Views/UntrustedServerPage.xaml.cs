/*
 * Popup overlay page whose content comes entirely from its paired XAML.
 */
using Lantedor.Mobile.Windows.Controls.Pages;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Application.Pages.Login.Views
{
    public partial class UntrustedServerPage : OverlayPopupPage
    {
        public UntrustedServerPage()
        {
            // Loads the XAML-declared controls; without this call the page stays empty.
            InitializeComponent();
        }
    }
}
