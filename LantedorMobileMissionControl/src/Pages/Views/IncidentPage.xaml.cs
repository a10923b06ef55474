/*
 * Builds the incident screen from its XAML layout and gives the bound view model the first chance
 * to consume a back press before the page's default back handling runs.
 */
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.MissionControl.Pages.Views
{
    public partial class IncidentPage : ExtendedContentPage
    {
        public IncidentPage()
        {
            this.InitializeComponent();
        }

        /// <inheritdoc />
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <inheritdoc />
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <inheritdoc />
        protected override bool OnBackButtonPressed()
        {
            // A binding context that is not a ViewModelBase, null included, goes straight to the
            // default handling.
            if (this.BindingContext is ViewModelBase vm)
            {
                var handled = vm.OnAndroidBackButtonPressed();

                // If the view model doesn't handle the back button, do the default.
                if (handled)
                {
                    return true;
                }
            }
            
            // Reached when the view model returns false or is absent, so the base implementation
            // decides the outcome.
            return base.OnBackButtonPressed();
        }

    }
}
