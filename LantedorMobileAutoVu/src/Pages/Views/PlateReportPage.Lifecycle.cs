/*
 * Wires the plate report page's lifecycle: whenever ctl's binding context changes, the page's own
 * binding context is copied onto fillView and tbView, and each appearance notifies the view model
 * before the base handler runs.
 */
using Lantedor.Mobile.AutoVu.Pages.ViewModels;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.UI.Core;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.AutoVu.Pages.Views
{
    /// <summary>
    /// View that displays the resulting plates for a specific query filter.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ExtendedNavigationPage(CacheNavigationPage = true)]
    public partial class PlateReportPage : ExtendedContentPage
    {
        public PlateReportPage()
        {
            InitializeComponent();

            // Subscribing after InitializeComponent means ctl already exists when the handler is
            // attached.
            ctl.BindingContextChanged += OnBindingContextChanged;
        }
        
        protected override void OnAppearing()
        {
            // The null-conditional call skips the notification while no binding context is set.
            ViewModel?.OnViewAppearing();
            base.OnAppearing();
        }

        /// <summary>
        /// A null context casts to null, while a context of any other type throws
        /// InvalidCastException.
        /// </summary>
        private PlateReportPageViewModel ViewModel => (PlateReportPageViewModel) BindingContext;

        private void OnBindingContextChanged(object sender, System.EventArgs e)
        {
            // Null event args clear both child contexts instead of copying the page's.
            if (e == null)
            {
                fillView.BindingContext = null;
                tbView.BindingContext = null;
                return;
            }

            fillView.BindingContext = BindingContext;
            tbView.BindingContext = BindingContext;
        }
        
    }
}
