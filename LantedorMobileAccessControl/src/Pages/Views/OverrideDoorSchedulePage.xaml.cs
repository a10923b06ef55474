/*
 * Code-behind for a XAML page whose "starting now" tap takes focus off both date fields.
 */
using Lantedor.Mobile.UI.Core.Components;

namespace Lantedor.Mobile.AccessControl.Pages.Views
{
    public partial class OverrideDoorSchedulePage : ExtendedContentPage
    {
        public OverrideDoorSchedulePage()
        {
            // Builds the page from its XAML, which sets _startDate and _endDate before the tap
            // handler uses them.
            InitializeComponent();
        }

        private void OnStartingNowTapped(object sender, System.EventArgs e)
        {
            _endDate.Unfocus();
            _startDate.Unfocus();
        }
    }
}
