/*
 * Code-behind for a popup that loads its XAML layout and blocks the back button.
 */
namespace Lantedor.Mobile.Application.Pages.Login.Views
{
    using Lantedor.Mobile.Application.Pages.Login.ViewModels;
    using Lantedor.Mobile.Core;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class ConnectingPopupPage
        : PopupPage
    {
        public ConnectingPopupPage()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();

            // The base result is ignored; returning true marks the press handled, so back
            // navigation does not dismiss the popup.
            return true;
        }
    }
}
