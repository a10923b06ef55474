/*
 * Defines a popup page, built from its XAML, that ignores the hardware back button.
 */
using Lantedor.Mobile.Core;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Application.Pages.Login.Views
{
    public partial class LoggingOffPopupPage : PopupPage
    {
        public LoggingOffPopupPage()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the default back navigation does
            // not run.
            return true;
        }
    }
}
