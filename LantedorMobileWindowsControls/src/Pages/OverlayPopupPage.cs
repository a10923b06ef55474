/*
 * Shows a given view centred over a dimmed black backdrop, as a popup that can be modal. A modal
 * page ignores taps on the backdrop. On the back button it first asks a ViewModelBase binding
 * context, which can block leaving; otherwise the base popup behaviour applies.
 */
using Lantedor.Mobile.Core.Mvvm;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Pages
{
    public class OverlayPopupPage : Lantedor.Mobile.Core.PopupPage
    {
        public bool IsModal { get; set; }

        public OverlayPopupPage(View contentBody, bool isModal = false)
            : this()
        {
            this.IsModal = isModal;
            // Only non-modal pages close from a background tap; OnBackgroundClicked also refuses
            // for modal pages, whichever way this property is later changed.
            this.CloseWhenBackgroundIsClicked = !this.IsModal;
            this.Content = contentBody;
            this.Content.HorizontalOptions = LayoutOptions.Center;
            this.Content.VerticalOptions = LayoutOptions.Center;
            this.Content.Margin = new Thickness(10);
        }

        public OverlayPopupPage()
        {
            this.BackgroundColor = new Color(0,0,0,0.4);
        }

        protected override void OnAppearingAnimationEnd()
        {
            this.Content.FadeTo(1);
        }

        protected override void OnDisappearingAnimationBegin()
        {
            this.Content.FadeTo(1);
        }

        protected override bool OnBackButtonPressed()
        {
            if(this.IsModal && this.BindingContext is ViewModelBase viewModel)
            {
                var preventBackNavigation = viewModel.OnAndroidBackButtonPressed();

                if (preventBackNavigation)
                {
                    return true;
                }
            }

            return base.OnBackButtonPressed();
        }
        
        protected override bool OnBackgroundClicked()
        {
            return this.IsModal ? false : base.OnBackgroundClicked();
        }
    }
}
