/*
 * Keeps the entity browser control clear of a bottom drawer by changing its bottom margin as the
 * drawer moves. Drawer events are subscribed when the page appears and removed when it disappears,
 * so the handlers run only while the page is shown. Sliding or panning clears the margin, and
 * finishing a slide in the compact state reserves room for the drawer.
 */
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Windows.Controls.Widgets.Views;
using Lantedor.Mobile.Windows.Controls.EntityBrowser.ViewModels;
using Xamarin.Forms.Xaml;
using Gn = Lantedor;

namespace Lantedor.Mobile.Windows.Controls.EntityBrowser.Views
{
    public partial class AreaViewPage
    {
        protected AreaViewPage()
        {
            InitializeComponent();
            
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }


        #region Drawer Management

        private void SubscribeDrawer()
        {
            if (_drawer != null)
            {
                _drawer.SlideStarted    += OnSlideStarted;
                _drawer.SlideFinished   += OnSlideFinished;
                _drawer.PanStarted      += OnPanStarted;
            }
        }

        private void UnsubscribeDrawer()
        {
            if (_drawer != null)
            {
                _drawer.SlideStarted    -= OnSlideStarted;
                _drawer.SlideFinished   -= OnSlideFinished;
                _drawer.PanStarted      -= OnPanStarted;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            SubscribeDrawer();
            // No slide event fires on appearing, so this applies the margin for the drawer's
            // current state at once.
            OnSlideFinished(null, null);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            UnsubscribeDrawer();
        }

        private void OnSlideStarted(object sender, System.EventArgs e)
        {
            // A slide that starts from the hidden state leaves the margin unchanged.
            if(_drawer.CurrentState != DrawerState.Hidden)
            {
                _entityBrowserCtl.Margin = new Xamarin.Forms.Thickness(0);
            }
        }

        private void OnSlideFinished(object sender, System.EventArgs e)
        {
            if (_drawer.CurrentState == DrawerState.Compact)
            {
                const double padding = 6;
                // The control overlaps the drawer by the padding: a DrawerHeight of 60 gives a
                // bottom margin of 54. Other states keep the margin set when the slide or pan
                // began.
                _entityBrowserCtl.Margin = new Xamarin.Forms.Thickness(0, 0, 0, _drawer.DrawerHeight - padding);
            }
        }

        private void OnPanStarted(object sender, System.EventArgs e)
        {
            _entityBrowserCtl.Margin = new Xamarin.Forms.Thickness(0);
        }

        #endregion
    }
}
