/*
 * Fades a visual element in when the behavior's condition matches and fades it out when it stops
 * matching, by overriding ConditionnalBehavior's two hooks. After a fade-out the element is also
 * hidden, unless StaysVisible is set. Each fade-out creates a new cancellation source. The next
 * fade-in cancels it, so a fade-out that ends late cannot hide an element that has just
 * reappeared.
 */
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Windows.Controls.Helpers;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Behaviors
{
    public class FadeInOutBehavior : ConditionnalBehavior<VisualElement>
    {
        /// <summary>
        /// Length of each fade; the constructor sets it to 250.
        /// </summary>
        public uint Duration { get; set; }
        public double OpacityIn { get; set; }
        public double OpacityOut { get; set; }
        public bool StaysVisible { get; set; }

        CancellationTokenSource _cancellationTokenSource;

        public FadeInOutBehavior()
        {
            Duration = 250;
            OpacityIn = 1;
            OpacityOut = 0;
            StaysVisible = false;
        }

        private void OnFadeOutCompleted(VisualElement visual, CancellationToken token)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Runs on the main thread and hides the element only when StaysVisible is off and
                // no fade-in has cancelled this fade-out's token.
                if (visual != null && !StaysVisible)
                {
                    if (!token.IsCancellationRequested)
                    {
                        visual.IsVisible = false;
                    }
                }
            });
        }

        protected override void ConditionMatched(VisualElement visual)
        {
            base.ConditionMatched(visual);
            FadeIn(visual);
        }

        protected override void ConditionUnmatched(VisualElement visual)
        {
            base.ConditionUnmatched(visual);
            FadeOut(visual);
        }

        private void FadeOut(VisualElement visual)
        {
            _cancellationTokenSource = new CancellationTokenSource();
            // The lambda reads _cancellationTokenSource when the fade ends, not when this call is
            // made.
            AnimationHelper.FadeTo(visual, OpacityOut, Duration, (Task<bool> b) => OnFadeOutCompleted(visual, _cancellationTokenSource.Token));
        }

        private void FadeIn(VisualElement visual)
        {
            if (visual != null)
            {
                // Cancels the pending fade-out, if there is one, so its completion callback leaves
                // IsVisible alone.
                _cancellationTokenSource?.Cancel();

                visual.IsVisible = true;
                // Starts from OpacityOut, so every fade-in covers the full range even if a
                // fade-out was interrupted partway.
                visual.Opacity = OpacityOut;
                AnimationHelper.FadeTo(visual, OpacityIn, Duration, null);
            }
        }
    }
}
