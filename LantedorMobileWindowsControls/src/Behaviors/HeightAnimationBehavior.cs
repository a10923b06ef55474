/*
 * Animates a view's HeightRequest between 0 and RequestedHeight over 250 ms whenever the bindable
 * IsVisible property changes. A true value grows the view from 0 to RequestedHeight, and a false
 * value shrinks it back to 0. Both properties bind two-way. RequestedHeight must be set before
 * IsVisible changes, because that is the moment its value is read.
 */
using Lantedor.Mobile.Core.Mvvm;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Behaviors
{
    /// <summary>
    /// Animate the height of a view Appearing/Hiding
    /// </summary>
    public class HeightAnimationBehavior : BehaviorBase<View>
    {
        public static BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(HeightAnimationBehavior), null, BindingMode.TwoWay, propertyChanged: OnIsVisiblePropertyChanged);
        /// <summary>
        /// Static change callback that forwards to the instance handler. Any other bindable type is
        /// ignored through the "as" cast.
        /// </summary>
        private static void OnIsVisiblePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            (bindable as HeightAnimationBehavior)?.OnIsVisibleChanged();
        }

        public static BindableProperty RequestedHeightProperty = BindableProperty.Create(nameof(RequestedHeight), typeof(double), typeof(HeightAnimationBehavior), null, BindingMode.TwoWay);
        /// <summary>
        /// Target height for the appear animation, and the starting height for the hide animation.
        /// </summary>
        public double RequestedHeight
        {
            get => (double)GetValue(RequestedHeightProperty);
            set => SetValue(RequestedHeightProperty, value);
        }

        /// <summary>
        /// Handler of <see cref="IsVisibleProperty"/> binding property 
        /// *Launch animations*
        /// </summary>
        private void OnIsVisibleChanged()
        {
            if(IsVisible) // Appear
            {
                var animation = new Animation(h => AssociatedObject.HeightRequest = h, 0, RequestedHeight);
                // The finished callback pins HeightRequest to exactly RequestedHeight once the
                // eased values stop. repeat returning false makes the animation run once.
                animation.Commit(AssociatedObject, "HeightVisibleRequest", rate: 1, length: 250, easing: Easing.SpringIn, finished: (v, c) => AssociatedObject.HeightRequest = RequestedHeight, repeat: () => false);
            }
            else
            {
                var animation = new Animation(h => AssociatedObject.HeightRequest = h, RequestedHeight, 0);
                // Same as appear but reversed: it starts from RequestedHeight, not from the
                // current height, and ends pinned at 0.
                animation.Commit(AssociatedObject, "HeightHiddenRequest", rate: 1, length: 250, easing: Easing.SpringOut, finished: (v, c) => AssociatedObject.HeightRequest = 0 , repeat: () => false);
            }
        }
        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }
    }
}
