/*
 * Slides an element in when the base behavior's condition matches and out when it stops matching,
 * using AnimationHelper translations along the axis chosen by SlideDirection. Offsets scale with
 * the element's width or height, so a slide-in waits through SizeChanged until that size is
 * positive. A cancellation source links the two directions: a slide-in cancels the pending
 * slide-out so its completion does not hide the element again. All animation work is posted to the
 * main thread.
 */
using System;
using System.Threading;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Windows.Controls.Helpers;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Behaviors
{
    public class SlideInOutBehavior : ConditionnalBehavior<VisualElement>
    {
        /// <summary>
        /// Replaced on each slide-out and cancelled by the next slide-in; the slide-out completion
        /// checks it before hiding.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        public uint Duration { get; set; }

        private bool IsHorizontal => SlideDirection == SlideDirection.Left ||
                                     SlideDirection == SlideDirection.Right;

        /// <summary>
        /// Fractions of the width: 1 means in place, 0 means one full width away. For Left with
        /// width 300, XIn 1 and XOut 0 give offsets 0 and 300.
        /// </summary>
        public double TranslationXIn { get; set; }
        public double TranslationXOut { get; set; }

        public double TranslationYIn { get; set; }
        public double TranslationYOut { get; set; }
        public SlideDirection SlideDirection { get; set; }

        /// <summary>
        /// When true, a finished slide-out leaves the element visible at its out position.
        /// </summary>
        public bool StaysVisible { get; set; }

        public SlideInOutBehavior()
        {
            Duration = 250;
            StaysVisible = false;
            TranslationXIn = 1;
            TranslationXOut = 0;
            TranslationYIn = 1;
            TranslationYOut = 0;
        }

        /// <summary>
        /// Hides the element on the main thread only if SlideIn has not cancelled the token in the
        /// meantime.
        /// </summary>
        private void OnSlideOutCompleted(VisualElement visual, CancellationToken token)
        {
            if (visual != null && StaysVisible == false)
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (token.IsCancellationRequested == false)
                        visual.IsVisible = false;
                });
        }

        #region SizeChanged Event Handling

        /// <summary>
        /// Unsubscribes once a usable size arrives, so later resizes do not replay the slide.
        /// </summary>
        private void OnVisualSizeChanged(object sender, EventArgs e)
        {
            var visual = sender as VisualElement;

            if (visual != null && IsSizeValid(visual))
            {
                visual.SizeChanged -= OnVisualSizeChanged;
                SlideIn(visual);
            }
        }

        #endregion

        #region Overrides

        protected override void ConditionMatched(VisualElement visual)
        {
            base.ConditionMatched(visual);
            SlideIn(visual);
        }

        protected override void ConditionUnmatched(VisualElement visual)
        {
            base.ConditionUnmatched(visual);
            SlideOut(visual);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Left starts the element a positive offset to the right so it moves leftward, Right uses
        /// the negative offset, and Up or Down give no horizontal shift. Example: width 200,
        /// TranslationXIn 0.25, Left gives 200 × 0.75 = 150.
        /// </summary>
        private double GetTranslationXIn(VisualElement visual)
        {
            switch (SlideDirection)
            {
                case SlideDirection.Left:
                    return visual.Width * (1 - TranslationXIn);
                case SlideDirection.Right:
                    return -visual.Width * (1 - TranslationXIn);
            }
            return 0;
        }

        private double GetTranslationXOut(VisualElement visual)
        {
            switch (SlideDirection)
            {
                case SlideDirection.Left:
                    return visual.Width * (1 - TranslationXOut);
                case SlideDirection.Right:
                    return -visual.Width * (1 - TranslationXOut);
            }
            return 0;
        }

        /// <summary>
        /// Same scheme on height: Up gives a positive offset, Down a negative one, and Left or
        /// Right give zero.
        /// </summary>
        private double GetTranslationYIn(VisualElement visual)
        {
            switch (SlideDirection)
            {
                case SlideDirection.Up:
                    return visual.Height * (1 - TranslationYIn);
                case SlideDirection.Down:
                    return -visual.Height * (1 - TranslationYIn);
            }
            return 0;
        }

        private double GetTranslationYOut(VisualElement visual)
        {
            switch (SlideDirection)
            {
                case SlideDirection.Up:
                    return visual.Height * (1 - TranslationYOut);
                case SlideDirection.Down:
                    return -visual.Height * (1 - TranslationYOut);
            }
            return 0;
        }

        private void SlideOut(VisualElement visual)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                _cancellationTokenSource = new CancellationTokenSource();
                AnimationHelper.TranslateTo(visual, GetTranslationXOut(visual), GetTranslationYOut(visual), Duration,
                    t => OnSlideOutCompleted(visual, _cancellationTokenSource.Token));
            });
        }

        private void SlideIn(VisualElement visual)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (visual != null)
                {
                    // Keeps a running slide-out's completion from hiding the element that is being
                    // shown here.
                    _cancellationTokenSource?.Cancel();
                    visual.IsVisible = true;

                    // With zero size on the sliding axis every offset would be zero, so the slide
                    // waits for OnVisualSizeChanged.
                    if (IsSizeValid(visual) == false)
                    {
                        visual.SizeChanged += OnVisualSizeChanged;
                    }
                    else
                    {
                        // Snaps to the out position first so the animation travels from out to in.
                        visual.TranslationX = GetTranslationXOut(visual);
                        visual.TranslationY = GetTranslationYOut(visual);
                        AnimationHelper.TranslateTo(visual, GetTranslationXIn(visual), GetTranslationYIn(visual),
                            Duration, null);
                    }
                }
            });
        }

        /// <summary>
        /// Checks only the animated axis: width for Left and Right, height for Up and Down.
        /// </summary>
        private bool IsSizeValid(VisualElement visual)
        {
            return IsHorizontal ? visual.Width > 0 : visual.Height > 0;
        }

        #endregion
    }
}
