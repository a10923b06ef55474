/*
 * Re-raises the side menu view model's selection and navigation events as this page's own events,
 * with the page as sender.
 */
using System;
using Lantedor.Mobile.Application.Pages.Menu.ViewModels;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;

namespace Lantedor.Mobile.Application.Pages.Menu.Views
{
    public partial class SideMenuPage : ExtendedContentPage
    {
        public SideMenuPage()
        {
            InitializeComponent();
            // Subscription happens only here, so a view model assigned as BindingContext after
            // construction has its events ignored.
            if (BindingContext is SideMenuPageViewModel viewModel)
            {
                viewModel.SelectionChanged += (sender, args) => { this.SelectionChanged?.Invoke(this, args); };
                viewModel.NavigatingAway += (sender, args) => { NavigatingAway?.Invoke(this, args); };
            }
        }

        public event EventHandler NavigatingAway;

        public event EventHandler<SelectedItemChangedEventArgs> SelectionChanged;
    }
}
