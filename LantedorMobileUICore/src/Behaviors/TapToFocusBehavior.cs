/*
 * Focuses a chosen element when the attached view is tapped, and pauses that while the page is
 * hidden. Attaching hooks one static tap handler to the view's first tap recognizer, adding a
 * recognizer if there is none, and half a second later starts watching the current page. When the
 * page disappears, the tap handler is unhooked and the behavior waits for the page to appear
 * again. When it appears, the handler is hooked again, and the cycle repeats for as long as the
 * page keeps showing and hiding.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Extensions;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Behaviors
{
    /// <summary>
    /// Focuses VisualElementToFocus when the view is tapped, using its existing tap recognizer or
    /// adding one.
    /// </summary>
    public class TapToFocusBehavior: BehaviorBase<View>
    {
        /// <summary>
        /// Page events carry only the page as sender, so this field is how those handlers find the
        /// view again.
        /// </summary>
        private View _attachedView;
        public static BindableProperty VisualElementToFocusProperty = BindableProperty.Create(
            nameof(VisualElementToFocus),
            typeof(VisualElement),
            typeof(TapToFocusBehavior),
            null,
            BindingMode.TwoWay);

        public VisualElement VisualElementToFocus
        {
            get => (View)GetValue(VisualElementToFocusProperty);
            set => SetValue(VisualElementToFocusProperty, value);
        }

        protected override void OnAttachedTo(BindableObject bindable)
        {
            base.OnAttachedTo(bindable);

            if (bindable is View view)
            {
                _attachedView = view;
                // Only the first tap recognizer is used. The same lookup in CurrentPageOnAppearing
                // and OnDetachingFrom has to find this same one.
                var tapGestureRecognizer = view.GestureRecognizers.FirstOrDefault(i => i is TapGestureRecognizer);
                if (tapGestureRecognizer is TapGestureRecognizer tapGesture)
                {
                    tapGesture.Tapped += OnTapped;
                }
                else
                {
                    // The added recognizer stays on the view for good. Detaching unhooks only the
                    // handler, not the recognizer.
                    tapGestureRecognizer = new TapGestureRecognizer();
                    view.GestureRecognizers.Add(tapGestureRecognizer);

                    ((TapGestureRecognizer)tapGestureRecognizer).Tapped += OnTapped;
                }

                // Waits half a second so the page showing this view is the current page before
                // watching it disappear.
                Task.Delay(500).ContinueWith(state =>
                {
                    var currentPage = Application.Current.GetCurrentPage();
                    // If no page is current when the delay ends, the page events are never hooked.
                    // The tap handler then stays on until the behavior is detached.
                    if (currentPage != null)
                    {
                        currentPage.Disappearing += CurrentPageOnDisappearing;
                    }
                });

            }
        }

        private void CurrentPageOnDisappearing(object sender, EventArgs e)
        {
            // Unhooks the tap handler when the page disappears, while the behaviour itself stays
            // attached.
            OnDetachingFrom(_attachedView ?? AssociatedObject);
            if (sender is Page page)
            {
                // Removing before adding keeps at most one Appearing subscription, even if
                // Disappearing fires again.
                page.Disappearing -= CurrentPageOnDisappearing;
                page.Appearing -= CurrentPageOnAppearing;
                page.Appearing += CurrentPageOnAppearing;
            }
        }

        private void CurrentPageOnAppearing(object sender, EventArgs e)
        {
            if (sender is Page page)
            {
                page.Appearing -= CurrentPageOnAppearing;
                page.Disappearing -= CurrentPageOnDisappearing;
                page.Disappearing += CurrentPageOnDisappearing;
            }

            if (_attachedView?.GestureRecognizers.FirstOrDefault(i => i is TapGestureRecognizer) is TapGestureRecognizer tapGesture)
            {
                // Removing before adding keeps OnTapped subscribed once, so one tap focuses each
                // target only once.
                tapGesture.Tapped -= OnTapped;
                tapGesture.Tapped += OnTapped;
            }
        }

        /// <summary>
        /// Static so it is found by sender; every TapToFocusBehavior on the tapped view focuses its
        /// target.
        /// </summary>
        private static void OnTapped(object sender, EventArgs args)
        {
            if (sender is View view)
            {
                var behaviors = view.Behaviors?.Where(x => x is TapToFocusBehavior);
                if (behaviors != null)
                {
                    foreach (var behavior in behaviors)
                    {
                        if (behavior is TapToFocusBehavior tapToFocusBehavior)
                        {
                            tapToFocusBehavior.VisualElementToFocus?.Focus();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs both on a real detach and from CurrentPageOnDisappearing. Removing a handler that
        /// is not subscribed has no effect, so a repeated call does no harm.
        /// </summary>
        protected override void OnDetachingFrom(View view)
        {
            base.OnDetachingFrom(view);

            if (view.GestureRecognizers.FirstOrDefault(i => i is TapGestureRecognizer) is TapGestureRecognizer tapGestureRecognizer)
            {
                tapGestureRecognizer.Tapped -= OnTapped;
            }
        }
    }
}
