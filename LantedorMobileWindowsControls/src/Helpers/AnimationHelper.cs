using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Helpers
{
    public static class AnimationHelper
    {
        /// <summary>
        /// Cached settings service; while it is still null, every read of AnimationsEnabled asks
        /// DependencyService again.
        /// </summary>
        private static IAnimationSettings _animationSettings;
        public static bool AnimationsEnabled
        {
            get
            {
                if (_animationSettings == null)
                    _animationSettings = DependencyService.Get<IAnimationSettings>();
                // Missing settings count as enabled, so animations run unless a registered
                // implementation turns them off.
                return _animationSettings?.AnimationsEnabled ?? true;
            }
        }
        public static void FadeTo(VisualElement element, double opacity, uint duration = 250, Action<Task<bool>> todoAfter = null)
        {
            if (element == null)
                return;
            if (AnimationsEnabled)
            {
                // The easing is fixed to SinInOut here; only TranslateToAsync lets the caller
                // choose it.
                var fadeTo = element.FadeTo(opacity, duration, Easing.SinInOut);
                // The continuation runs only after the fade task finishes; FadeTo itself returns
                // without waiting for it.
                if (todoAfter != null)
                    fadeTo.ContinueWith(todoAfter);
            }
            else
            {
                element.Opacity = opacity;
                todoAfter?.Invoke(Task.FromResult(true));
            }
        }

        /// <summary>
        /// Each repetition fades out, waits, then fades back in; with the defaults, two repetitions
        /// take about 2 × (250 + 250 + 250) = 1500 ms. With animations off, the delay still runs,
        /// so the element still visibly blinks, for about 500 ms in total.
        /// </summary>
        public static async Task Blink(VisualElement element, int repetition = 2, uint animationDuration = 250, int durationBetweenAnimation = 250)
        {
            for (var i = 0; i < repetition; i++)
            {
                // The setting is read again on every repetition.
                if (AnimationsEnabled)
                {
                    await element.FadeTo(0, animationDuration);
                    await Task.Delay(durationBetweenAnimation);
                    await element.FadeTo(1, animationDuration);
                }
                else
                {
                    element.Opacity = 0;
                    await Task.Delay(durationBetweenAnimation);
                    element.Opacity = 1;
                }
            }
        }

        public static void Move(VisualElement element, double x1, double y1, double x2, double y2, Action<Task<bool>> todoAfter = null)
        {
            if (element == null)
                return;
            if (AnimationsEnabled)
            {
                // Snaps the element to the start point, keeping its size, so the move always
                // begins at (x1, y1) rather than at its current bounds.
                element.Layout(new Rectangle(x1, y1, element.Width, element.Height));
                // The duration is fixed at 250 ms.
                var fadeTo = element.LayoutTo(new Rectangle(x2, y2, element.Width, element.Height), 250, Easing.SinInOut);
                if (todoAfter != null)
                    fadeTo.ContinueWith(todoAfter);
            }
            else
            {
                // With animations off, the start point is ignored and only the end bounds are
                // applied.
                element.Layout(new Rectangle(x2, y2, element.Width, element.Height));
                todoAfter?.Invoke(Task.FromResult(true));
            }
        }

        public static void ScaleTo(VisualElement element, double w, double h, Action<Task<bool>> todoAfter = null)
        {
            if (element == null)
                return;
            if (AnimationsEnabled)
            {
                // Keeps the current X and Y and animates only the width and height, over a fixed
                // 250 ms.
                var fadeTo = element.LayoutTo(new Rectangle(element.X, element.Y, w, h), 250, Easing.SinInOut);
                if (todoAfter != null)
                    fadeTo.ContinueWith(todoAfter);
            }
            else
            {
                element.Layout(new Rectangle(element.X, element.Y, w, h));
                todoAfter?.Invoke(Task.FromResult(true));
            }
        }

        public static void SlideTo(VisualElement element, double x, double y, Action<Task<bool>> todoAfter = null)
        {
            if (element == null)
                return;
            if (AnimationsEnabled)
            {
                // Same as Move, but starts from the element's current position.
                var fadeTo = element.LayoutTo(new Rectangle(x, y, element.Width, element.Height), 250, Easing.SinInOut);
                if (todoAfter != null)
                    fadeTo.ContinueWith(todoAfter);
            }
            else
            {
                element.Layout(new Rectangle(x, y, element.Width, element.Height));
                todoAfter?.Invoke(Task.FromResult(true));
            }
        }

        public static void TranslateTo(VisualElement element, double x, double y, uint duration = 250, Action<Task<bool>> todoAfter = null)
        {
            if (element == null)
                return;

            if (AnimationsEnabled)
            {
                // Changes TranslationX and TranslationY, which offset the element from its layout
                // position without changing its layout bounds.
                var fadeTo = element.TranslateTo(x, y, duration, Easing.SinInOut);
                if (todoAfter != null)
                    fadeTo.ContinueWith(todoAfter);
            }
            else
            {
                element.TranslationX = x;
                element.TranslationY = y;
                todoAfter?.Invoke(Task.FromResult(true));
            }
        }
        /// <summary>
        /// Awaitable variant that returns the animation's result, false for a null element, and
        /// true when animations are off.
        /// </summary>
        public static async Task<bool> TranslateToAsync(VisualElement element, double x, double y, uint duration = 250, Easing easing = null)
        {
            if (element == null)
                return false;

            var result = true;

            if (AnimationsEnabled)
            {
                // A null easing falls back to SinInOut, matching the other methods.
                result = await element.TranslateTo(x, y, duration, easing ?? Easing.SinInOut);
            }
            else
            {
                element.TranslationX = x;
                element.TranslationY = y;
            }
            return result;
        }
    }
}
