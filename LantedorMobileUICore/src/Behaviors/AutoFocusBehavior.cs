/*
 * Moves focus to a chosen view each time the page this behavior is attached to appears. Attaching
 * subscribes to the page's Appearing event and detaching unsubscribes, so the two calls must pair
 * up. On Android the focus call waits 600 ms first.
 */
using System;
using Lantedor.Mobile.Core.Mvvm;
using Xamarin.Forms;
using Lantedor.Mobile.Core;
using System.Threading.Tasks;

namespace Lantedor.Mobile.UI.Core.Behaviors
{
    public class AutoFocusBehavior : BehaviorBase<Page>
    {
        /// <summary>
        /// Bindable so Target can be set from XAML; a null Target turns each appearing into a
        /// no-op.
        /// </summary>
        public static BindableProperty TargetProperty = BindableProperty.Create(
            nameof(Target),
            typeof(View),
            typeof(AutoFocusBehavior)
        );

        public View Target
        {
            get { return (View)GetValue(TargetProperty); }
            set { SetValue(TargetProperty, value); }
        }

        protected override void OnAttachedTo(Page bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.Appearing += OnPageAppearing;
        }

        /// <summary>
        /// The handler is async void because it handles an event, so the try/catch keeps a failure
        /// in the delay or in Focus inside the handler and only traces it.
        /// </summary>
        private async void OnPageAppearing(object sender, EventArgs e)
        {
            try
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    // fix for Android since it does not really make the view to go through appearing workflow once reachable  
                    await Task.Delay(600);
                }
                Target?.Focus();
            }
            catch (Exception ex)
            {
                Application.Current.Trace("An error has occurred while focusing view", ex, this);
            }
        }

        protected override void OnDetachingFrom(Page bindable)
        {
            // Unsubscribing before the base detach stops the page from calling into this behavior
            // once it is removed.
            bindable.Appearing -= OnPageAppearing;
            base.OnDetachingFrom(bindable);
        }
    }
}
