/*
 * Builds the page's XAML-defined layout, then moves input focus to _subject each time the page
 * appears.
 */
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;

namespace Lantedor.Mobile.Application.Pages.Views
{
    public partial class SendFeedbackPage : ContentPage
    {
        public SendFeedbackPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _subject.Focus();
        }
    }
}
