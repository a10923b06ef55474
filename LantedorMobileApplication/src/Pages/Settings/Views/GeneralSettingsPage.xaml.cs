/*
 * Builds the page from its XAML and, if the bound view model reports offline, removes the home
 * page cell from the general section of the settings table.
 */
using Lantedor.Mobile.Application.Pages.Settings.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Application.Pages.Settings.Views
{
    /// <summary>
    /// User general settings page.
    /// </summary>
    public partial class GeneralSettingsPage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralSettingsPage"/> class.
        /// </summary>
        public GeneralSettingsPage()
        {
            InitializeComponent();
            // Queued rather than called directly, so the check runs after the constructor returns,
            // once a binding context may be assigned; if it is still null or another type, nothing
            // is removed.
            Device.BeginInvokeOnMainThread(HideOfflineOptions);
        }

        private void HideOfflineOptions()
        {
            if (BindingContext is GeneralSettingsPageViewModel viewModel)
            {
                if (viewModel.Offline)
                {
                    // The section's position in the table root selects the section the cell is
                    // removed from.
                    var index = _settingsTable.Root.IndexOf(_GeneralSection);
                    _settingsTable.Root[index].Remove(_homePageCell);
                }
            }
        }
    }
}
