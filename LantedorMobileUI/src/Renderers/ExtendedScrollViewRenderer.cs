/*
 * Android renderer for ExtendedScrollView that blocks user scrolling while ScrollEnabled is false
 * by consuming the native view's touch events. OnElementChanged moves a PropertyChanged handler
 * from the old element to the new one and subscribes the touch handler if scrolling starts
 * disabled. Later property changes subscribe or unsubscribe the touch handler; turning scrolling
 * off also resets the scroll position to the origin. The _touchRegistered flag, checked under
 * registerLock, keeps at most one Touch subscription no matter how often SubscribeTouch or
 * UnsubscribeTouch run.
 */
using Android.Content;
using Android.Views;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms.Platform.Android;
using ScrollViewRenderer = Xamarin.Forms.Platform.Android.ScrollViewRenderer;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Renderers
{
    public sealed class ExtendedScrollViewRenderer : ScrollViewRenderer
    {
        /// <summary>
        /// Makes the check-and-set of _touchRegistered and the Touch subscription a single step.
        /// </summary>
        private readonly object registerLock = new object();
        private bool _touchRegistered;
        private bool _isDisposed;

        public ExtendedScrollViewRenderer(Context context) : base(context)
        {
        }
         
        private void SubscribeTouch()
        {
            lock (registerLock)
            {
                if (!_touchRegistered)
                {
                    Touch += OnTouchScroll;
                    _touchRegistered = true;
                }
            }
        }

        private void UnsubscribeTouch()
        {
            lock (registerLock)
            {
                if (_touchRegistered)
                {
                    Touch -= OnTouchScroll;
                    _touchRegistered = false;
                }
            }
        }

        protected override void OnElementChanged(VisualElementChangedEventArgs e)
        {
            base.OnElementChanged(e);

            // Skipped after disposal, because Dispose has already removed these handlers.
            if (e.OldElement != null && !_isDisposed)
            {
                e.OldElement.PropertyChanged -= OnElementPropertyChanged;
                UnsubscribeTouch();
            }

            if (e.NewElement != null)
            {
                if (e.NewElement is ExtendedScrollView scrollView)
                {
                    scrollView.PropertyChanged += OnElementPropertyChanged;

                    if (!scrollView.ScrollEnabled)
                    {
                        SubscribeTouch();
                    }
                }
            }
        }

        private void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (!_isDisposed && sender is ExtendedScrollView scrollView)
            {
                // Matches only notifications whose PropertyName is exactly this string.
                if (e.PropertyName == "ScrollEnabledProperty")
                {
                    if (!scrollView.ScrollEnabled)
                    {
                        SubscribeTouch();
                        // Jumps back to the top-left so content is not left at a scrolled offset
                        // the user can no longer change.
                        ScrollY = ScrollX = 0;
                    }
                    else
                    {
                        UnsubscribeTouch();
                    }
                }
            }
        }

        private void OnTouchScroll(object sender, TouchEventArgs e)
        {
            // Marking Down, Move and Up as handled keeps the native scroll view from processing
            // the drag. Other actions, such as Cancel, are left unhandled.
            e.Handled = e.Event.ActionMasked == MotionEventActions.Move
                        || e.Event.ActionMasked == MotionEventActions.Up
                        || e.Event.ActionMasked == MotionEventActions.Down;
        }

        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            if (disposing)
            {
                Element.PropertyChanged -= OnElementPropertyChanged;
                UnsubscribeTouch();
            }

            // Set after the handlers are detached, so OnElementChanged and
            // OnElementPropertyChanged ignore any later calls.
            _isDisposed = true;
            base.Dispose(disposing);
        }
    }
}
