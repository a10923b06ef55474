/*
 * Hosts the alarm list inside a drawer, gives the list the page's binding context only while the
 * page is visible, shows the list's detail grid only when an alarm is selected, and lets the view
 * model handle the back button first.
 */
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.General.Pages.ViewModels;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;

namespace Lantedor.Mobile.General.Pages.Views
{
    /// <summary>
    /// AlarmReportPage page
    /// </summary>
    public partial class AlarmReportPage : ExtendedContentPage
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public AlarmReportPage() : base()
        {
            this.InitializeComponent();
            // Runs after InitializeComponent so both named elements exist.
            _drawer.MainContent = _alarmList;
        }

        /// <inheritDocs/>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            _alarmList.BindingContext = BindingContext;
            if (BindingContext is AlarmReportPageViewModel vm)
            {
                // The list's first logical child, if it is a Grid, is shown only when
                // SelectedAlarmId is not an empty Guid.
                if ((_drawer.MainContent.LogicalChildren[0] as Grid) is Grid mainContent)
                    mainContent.IsVisible = vm.SelectedAlarmId != System.Guid.Empty;
            }
        }

        /// <inheritDocs/>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // OnAppearing restores the context.
            _alarmList.BindingContext = null!;
        }

        /// <inheritDocs/>
        protected override bool OnBackButtonPressed()
        {
            if (BindingContext is ViewModelBase elementsVM)
            {
                bool onBackButtonBehavior = elementsVM.OnAndroidBackButtonPressed();
                // True means the view model handled back, so the page stays.
                if (onBackButtonBehavior)
                    return true;
            }
            return base.OnBackButtonPressed();
        }
    }
}
