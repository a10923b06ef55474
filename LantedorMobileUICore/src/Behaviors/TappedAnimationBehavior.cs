/*
 * Gives a tapped view short feedback. On attach it hooks the Tapped event of the view's first
 * TapGestureRecognizer. Each tap vibrates briefly on Android, then scales the view up by 0.2 and
 * back down, over about 200 ms in total.
 */
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Mvvm;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Behaviors
{
    public class TappedAnimationBehavior : BehaviorBase<View>
    {
        private const double ScaleRate = 0.2;

        private bool _isBusy;

        private View _view;

        protected override async void OnAttachedTo(View view)
        {
            base.OnAttachedTo(view);

            _view = view;
            if (_view == null)
            {
                return;
            }

            // Looks for the recognizer twice, one second apart, since it may be added after this
            // behavior. If both attempts fail, the exception is thrown from an async void method
            // and does not reach the code that attached the behavior.
            const int tryCount = 2;
            for (var attempt = 0; attempt < tryCount; attempt++)
            {
                var gestureRecognizerTry =
                    _view.GestureRecognizers.FirstOrDefault(x => x is TapGestureRecognizer) as TapGestureRecognizer;
                if (gestureRecognizerTry != null)
                {
                    gestureRecognizerTry.Tapped += TapGestureRecognizerOnTapped;
                    break;
                }
                else
                {
                    if (attempt < (tryCount - 1))
                    {
                        await Task.Delay(1000);
                    }
                    else
                    {
                        throw new System.ArgumentException(
                            "TappedAnimationBehavior requires the view to have a TapGestureRecognizer");
                    }
                }
            }
        }

        protected override void OnDetachingFrom(View bindable)
        {
            base.OnDetachingFrom(bindable);
            if (_view != null)
            {
                // Unsubscribes from whichever tap recognizer comes first at detach time.
                var gestureRecognizerTap =
                    _view.GestureRecognizers.FirstOrDefault(x => x is TapGestureRecognizer) as TapGestureRecognizer;
                if (gestureRecognizerTap != null)
                {
                    gestureRecognizerTap.Tapped -= TapGestureRecognizerOnTapped;
                }
            }
        }

        private async void TapGestureRecognizerOnTapped(object sender, System.EventArgs e)
        {
            // Taps during a running animation are ignored, so overlapping scalings cannot change
            // the view's resting size; for example, a scale of 1.0 goes to 1.2 and back to 1.0.
            if (_isBusy) return;
            _isBusy = true;

            if (Device.RuntimePlatform == Device.Android)
                Vibration.Vibrate(5);

            await _view.ScaleTo(_view.Scale + ScaleRate, 100);
            await _view.ScaleTo(_view.Scale - ScaleRate, 100);

            _isBusy = false;
        }
    }
}
