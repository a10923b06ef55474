/*
 * Scrolls an ExtendedListView to its top when the behavior attaches and whenever the bound
 * IRefreshable raises ScrollToTopRequested.
 */
using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Behaviors
{
    public class ScrollToTopBehavior : BehaviorBase<ExtendedListView>
    {
        private ExtendedListView _listView;

        public static BindableProperty RefreshableProperty =
            BindableProperty.Create("Refreshable",
                typeof(IRefreshable),
                typeof(ScrollToTopBehavior), default(object),
                BindingMode.TwoWay, propertyChanged: OnRefreshablePropertyChanged);

        public IRefreshable Refreshable
        {
            get => (IRefreshable) GetValue(RefreshableProperty);
            set => SetValue(RefreshableProperty, value);
        }

        private static void OnRefreshablePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable is ScrollToTopBehavior behavior)
            {
                behavior.OnRefreshableChanged(oldvalue);
            }
        }

        /// <summary>
        /// Moves the ScrollToTopRequested subscription from the previous source to the new one, so
        /// replacing or clearing the binding leaves no handler on the old object.
        /// </summary>
        private void OnRefreshableChanged(object oldvalue)
        {
            if (oldvalue is IRefreshable oldRefreshable)
            {
                oldRefreshable.ScrollToTopRequested -= OnBreadcrumbNavigationRequested;
            }

            // Reads the new value from the property; when it is null, nothing stays subscribed.
            if (Refreshable != null)
            {
                Refreshable.ScrollToTopRequested += OnBreadcrumbNavigationRequested;
            }
        }

        private void OnBreadcrumbNavigationRequested(object sender, EventArgs e)
        {
            ScrollToTop();
        }

        /// <summary>
        /// _listView is set before the initial scroll; while it is null, ScrollToTop returns
        /// without doing anything.
        /// </summary>
        protected override void OnAttachedTo(ExtendedListView bindable)
        {
            _listView = bindable;
            base.OnAttachedTo(bindable);
            ScrollToTop();
        }

        /// <summary>
        /// async void, so failures are caught and written to the console instead of reaching the
        /// caller. Requests that arrive during the delay each scroll separately.
        /// </summary>
        private async void ScrollToTop()
        {
            try
            {
                if (_listView == null) return;

                await Task.Delay(Device.RuntimePlatform == "iOS" ? 300 : 100);

                _listView.ScrollToTop();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
    }
}
