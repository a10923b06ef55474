/*
 * Gives an attached View pinch-zoom, panning and double-tap zoom by driving its Scale,
 * TranslationX/Y and AnchorX/Y. While IsZoomable is true, ApplyEffects installs commands on
 * MultiTapEffect, PanEffect and PinchEffect that route to the handlers here. While it is false,
 * those commands are cleared. A pinch first moves the anchor to the pinch origin, then scales with
 * some overshoot, and on release animates back into MinZoom..MaxZoom. After that release,
 * _gestureEnabled blocks pan and pinch until the Debouncer calls EnableGesture. Pan and pinch
 * translations are clamped to the scaled view's overhang, and a display change resets the zoom.
 */
using System;
using System.Runtime.CompilerServices;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Helpers;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.UI.Core.Effects;
using Xamarin.Essentials;
using Xamarin.Forms;
using DependencyService = Xamarin.Forms.DependencyService;

namespace Lantedor.Mobile.UI.Core.Behaviors
{
    public class ZoomBehavior : BehaviorBase<View>
    {
        /// <summary>
        /// Target scale for a double-tap zoom-in; defaults to 2.
        /// </summary>
        public static readonly BindableProperty AutoZoomScaleProperty =
            BindableProperty.Create(
                nameof(AutoZoomScale),
                typeof(double),
                typeof(ZoomBehavior),
                2d);

        /// <summary>
        /// Defaults to false, so no gesture commands are installed until it is set true; changes
        /// reach ApplyEffects through OnPropertyChanged.
        /// </summary>
        public static readonly BindableProperty IsZoomableProperty =
            BindableProperty.Create(
                nameof(IsZoomable),
                typeof(bool),
                typeof(ZoomBehavior),
                false);

        /// <summary>
        /// Resting upper scale; a pinch may overshoot to MaxZoom + 0.5 and EndPinch animates it
        /// back down.
        /// </summary>
        public static readonly BindableProperty MaxZoomProperty =
            BindableProperty.Create(
                nameof(MaxZoom),
                typeof(double),
                typeof(ZoomBehavior),
                3d);

        /// <summary>
        /// Resting lower scale: a pinch may dip to MinZoom - 0.2, and double-tap zoom-out and
        /// display changes return to it.
        /// </summary>
        public static readonly BindableProperty MinZoomProperty =
            BindableProperty.Create(
                nameof(MinZoom),
                typeof(double),
                typeof(ZoomBehavior),
                1d);

        /// <summary>
        /// Created on attach with EnableGesture as its callback, triggered when a pinch ends, and
        /// cancelled, disposed and nulled on detach.
        /// </summary>
        private Debouncer _gestureDebouncer;
        /// <summary>
        /// Scaled pan totals from the previous Running update, which let Pan turn cumulative totals
        /// into per-update increments; both are reset when a pan starts.
        /// </summary>
        private double _previousTotalX;
        private double _previousTotalY;
        /// <summary>
        /// False from a pinch's end until EnableGesture runs; pan and pinch updates are dropped
        /// meanwhile, while double-tap is not gated.
        /// </summary>
        private bool _gestureEnabled = true;

        public double AutoZoomScale
        {
            get => (double)GetValue(AutoZoomScaleProperty);
            set => SetValue(AutoZoomScaleProperty, value);
        }

        public bool IsZoomable
        {
            get => (bool)GetValue(IsZoomableProperty);
            set => SetValue(IsZoomableProperty, value);
        }

        public double MaxZoom
        {
            get => (double)GetValue(MaxZoomProperty);
            set => SetValue(MaxZoomProperty, value);
        }

        public double MinZoom
        {
            get => (double)GetValue(MinZoomProperty);
            set => SetValue(MinZoomProperty, value);
        }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);

            _gestureDebouncer = new Debouncer(true, EnableGesture, 250, 500);
            // Installs the commands for an IsZoomable value set before attaching; later changes go
            // through OnPropertyChanged.
            ApplyEffects();

            // The display info service is optional; without one, display changes leave the zoom as
            // it is.
            var displayInfoService = DependencyService.Get<IDeviceDisplayInfoService>();
            if (displayInfoService != null)
            {
                displayInfoService.DisplayInfoChanged += OnDisplayInfoChanged;
            }
        }

        protected override void OnDetachingFrom(View bindable)
        {
            base.OnDetachingFrom(bindable);
            // Clearing the three commands drops the effects' references to this behavior's
            // handlers.
            MultiTapEffect.SetDoubleTapCommand(bindable, null);
            PanEffect.SetPanUpdatedCommand(bindable, null);
            PinchEffect.SetPinchUpdatedCommand(bindable, null);

            // Cancels pending debouncer work before disposing it; the null is what
            // TemporarlyDisableGestures' null check sees afterwards.
            _gestureDebouncer?.Cancel();
            _gestureDebouncer?.Dispose();
            _gestureDebouncer = null;

            var displayInfoService = DependencyService.Get<IDeviceDisplayInfoService>();
            if (displayInfoService != null)
            {
                displayInfoService.DisplayInfoChanged -= OnDisplayInfoChanged;
            }
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Toggling IsZoomable re-runs ApplyEffects, which installs or clears all three
            // commands together.
            if (propertyName == IsZoomableProperty.PropertyName)
            {
                ApplyEffects();
            }
        }

        private void OnHandleDoubleTap(TouchArgs args)
        {
            if (!IsZoomable) return;

            // Any scale above MinZoom counts as zoomed in, so double taps alternate between
            // zooming out and zooming in on the tapped point.
            if (AssociatedObject.Scale > MinZoom)
            {
                AutoZoomOut();
            }
            else
            {
                AutoZoomInOn(args.Position);
            }
        }

        private void AutoZoomOut()
        {
            var anim = new Animation();
            var zoomAnim = new Animation(scale =>
            {
                AssociatedObject.Scale = scale;
            }, AssociatedObject.Scale, MinZoom,
                Easing.CubicInOut);

            var xAnim = new Animation(translateX =>
            {
                AssociatedObject.TranslationX = translateX;
            }, AssociatedObject.TranslationX, 0,
                Easing.CubicInOut);

            var yAnim = new Animation(translateY =>
            {
                AssociatedObject.TranslationY = translateY;
            }, AssociatedObject.TranslationY, 0,
                Easing.CubicInOut
            );

            // Each child spans the whole 0–1 range, so scale and both translations move in step.
            anim.Add(0, 1, zoomAnim);
            anim.Add(0, 1, xAnim);
            anim.Add(0, 1, yAnim);

            // Runs at 16 ms per frame for 250 ms; the anchor returns to the centre only once it
            // ends or is cancelled, which is the state Pinch checks before moving the anchor.
            anim.Commit(AssociatedObject, "ZoomOut", 16, 250, finished: (value, canceled) =>
            {
                AssociatedObject.AnchorX = AssociatedObject.AnchorY = 0.5;
            });
        }

        private void AutoZoomInOn(Point center)
        {
            // Offset of the tap from the view's centre, used negated as the target translation.
            // For example, a 400x300 view tapped at (300, 100) gives a vector of (100, -50) and a
            // translation of (-100, 50).
            var vectorX = center.X - AssociatedObject.Width / 2;
            var vectorY = center.Y - AssociatedObject.Height / 2;

            var anim = new Animation();
            var zoomAnim = new Animation(scale => { AssociatedObject.Scale = scale; }, AssociatedObject.Scale,
                AutoZoomScale,
                Easing.CubicInOut);

            var xAnim = new Animation(translateX => { AssociatedObject.TranslationX = translateX; },
                AssociatedObject.TranslationX,
                -vectorX,
                Easing.CubicInOut);

            var yAnim = new Animation(translateY => { AssociatedObject.TranslationY = translateY; },
                AssociatedObject.TranslationY,
                -vectorY,
                Easing.CubicInOut);

            anim.Add(0, 1, zoomAnim);
            anim.Add(0, 1, xAnim);
            anim.Add(0, 1, yAnim);
            // Uses Commit's default rate and length and leaves the anchor unchanged.
            anim.Commit(AssociatedObject, "ZoomIn");
        }

        private void HandlePan(PanUpdatedEventArgs e)
        {
            if (!IsZoomable || !_gestureEnabled) return;

            switch (e.StatusType)
            {
                case GestureStatus.Started:
                    // Zeroing the previous totals makes the first Running update apply its whole
                    // delta.
                    _previousTotalX = 0;
                    _previousTotalY = 0;
                    break;
                case GestureStatus.Running:
                    Pan(e.TotalX, e.TotalY);
                    break;
                // Translation is applied on every Running update, so ending a pan needs no work.
                case GestureStatus.Completed:
                    break;
                case GestureStatus.Canceled:
                    break;
            }
        }

        private void Pan(double deltaX, double deltaY)
        {
            // TotalX/TotalY accumulate since the pan began; scaling them and subtracting the last
            // scaled total gives this update's step. For example, at Scale 2, totals of 10 and
            // then 15 give steps of 20 and then 10.
            var totalDeltaX = AssociatedObject.Scale * deltaX;
            var totalDeltaY = AssociatedObject.Scale * deltaY;
            var incrementalDeltaX = totalDeltaX - _previousTotalX;
            var incrementalDeltaY = totalDeltaY - _previousTotalY;

            _previousTotalX = totalDeltaX;
            _previousTotalY = totalDeltaY;

            // The limits equal the scaled overhang, shifted by the anchor term when the anchor is
            // off-centre. For example, at Scale 3, Width 200 and AnchorX 0.5, X is clamped to
            // ±(3-1)/2*200 = ±200. At Scale 1 both limits are 0, so the view cannot pan unzoomed.
            var maxTranslationMultiplier = (AssociatedObject.Scale - 1) / 2;
            var translationX = Clamp(AssociatedObject.TranslationX + incrementalDeltaX,
                -maxTranslationMultiplier * AssociatedObject.Width +
                (AssociatedObject.AnchorX - 0.5) * (AssociatedObject.Scale - 1) * AssociatedObject.Width,
                maxTranslationMultiplier * AssociatedObject.Width +
                (AssociatedObject.AnchorX - 0.5) * (AssociatedObject.Scale - 1) * AssociatedObject.Width);

            var translationY = Clamp(AssociatedObject.TranslationY + incrementalDeltaY,
                -maxTranslationMultiplier * AssociatedObject.Height +
                (AssociatedObject.AnchorY - 0.5) * (AssociatedObject.Scale - 1) * AssociatedObject.Height,
                maxTranslationMultiplier * AssociatedObject.Height +
                (AssociatedObject.AnchorY - 0.5) * (AssociatedObject.Scale - 1) * AssociatedObject.Height);

            AssociatedObject.TranslationX = translationX;
            AssociatedObject.TranslationY = translationY;
        }

        private void HandlePinch(PinchGestureUpdatedEventArgs e)
        {
            if (!IsZoomable || !_gestureEnabled) return;

            switch (e.Status)
            {
                // Anchoring at the fingers makes the following Running updates scale around them.
                case GestureStatus.Started:
                    ConvertAnchorPoint(e.ScaleOrigin);
                    break;
                case GestureStatus.Running:
                    Pinch(e.Scale, e.ScaleOrigin);
                    break;
                // Both ends block pan and pinch until the debouncer re-enables them, then pull the
                // scale back into range.
                case GestureStatus.Completed:
                case GestureStatus.Canceled:
                    TemporarlyDisableGestures();
                    EndPinch();
                    break;
            }
        }

        /// <summary>
        /// Moves the anchor to the pinch origin, a 0–1 fraction of the view like ScaleOrigin. It
        /// offsets the translation by the shift that moving a scaled view's anchor causes, so the
        /// content stays put on screen. For example, at Scale 2 and Width 200, moving AnchorX from
        /// 0.5 to 0.75 adds 0.25*1*200 = 50 to TranslationX.
        /// </summary>
        private void ConvertAnchorPoint(Point pinchOrigin)
        {
            var xAnchorDiff = pinchOrigin.X - AssociatedObject.AnchorX;
            var yAnchorDiff = pinchOrigin.Y - AssociatedObject.AnchorY;

            var xTranslateOffset = xAnchorDiff * (AssociatedObject.Scale - 1) * AssociatedObject.Width;
            var yTranslateOffset = yAnchorDiff * (AssociatedObject.Scale - 1) * AssociatedObject.Height;

            AssociatedObject.AnchorX = pinchOrigin.X;
            AssociatedObject.TranslationX += xTranslateOffset;
            AssociatedObject.AnchorY = pinchOrigin.Y;
            AssociatedObject.TranslationY += yTranslateOffset;
        }

        private void Pinch(double deltaScale, Point pinchOrigin)
        {
            // e.Scale is a per-update factor multiplied into the current Scale; negative factors
            // and ones above MaxZoom + 1 are ignored.
            if (deltaScale < 0 || deltaScale > MaxZoom + 1)
            {
                return;
            }

            // With the defaults the result is held to 0.8..3.5, and EndPinch brings it back within
            // 1..3. For example, Scale 2 with a factor of 1.1 gives 2.2.
            var scale = Clamp(deltaScale * AssociatedObject.Scale, MinZoom - 0.2, MaxZoom + 0.5);
            var maxTranslationMultiplier = (scale - 1) / 2;
            // Below scale 1 the view is smaller than its bounds, so its translation is zeroed and
            // its anchor recentred.
            var wouldBeZoomedOut = scale < 1;

            // Re-clamps the existing translation to the limits of the new scale, so shrinking
            // pulls the content back in.
            var translationX = wouldBeZoomedOut
                ? 0
                : Clamp(AssociatedObject.TranslationX,
                    -maxTranslationMultiplier * AssociatedObject.Width +
                    (AssociatedObject.AnchorX - 0.5) * (AssociatedObject.Scale - 1) * AssociatedObject.Width,
                    maxTranslationMultiplier * AssociatedObject.Width +
                    (AssociatedObject.AnchorX - 0.5) * (AssociatedObject.Scale - 1) * AssociatedObject.Width);

            var translationY = wouldBeZoomedOut
                ? 0
                : Clamp(AssociatedObject.TranslationY,
                    -maxTranslationMultiplier * AssociatedObject.Height +
                    (AssociatedObject.AnchorY - 0.5) * (AssociatedObject.Scale - 1) * AssociatedObject.Height,
                    maxTranslationMultiplier * AssociatedObject.Height +
                    (AssociatedObject.AnchorY - 0.5) * (AssociatedObject.Scale - 1) * AssociatedObject.Height);

            AssociatedObject.Scale = scale;
            AssociatedObject.TranslationX = translationX;
            AssociatedObject.TranslationY = translationY;

            if (wouldBeZoomedOut)
            {
                AssociatedObject.AnchorX = AssociatedObject.AnchorY = 0.5;
            }
            else if (AssociatedObject.AnchorX == 0.5 && AssociatedObject.AnchorY == 0.5)
            {
                ConvertAnchorPoint(pinchOrigin);
            }
        }

        private void EndPinch()
        {
            // Below MinZoom the view is recentred and scaled up over 250 ms. Above MaxZoom only
            // the scale animates down, keeping the anchor and translation.
            if (AssociatedObject.Scale < MinZoom)
            {
                AssociatedObject.AnchorX = AssociatedObject.AnchorY = 0.5;
                AssociatedObject.TranslateTo(0, 0, 250, Easing.CubicInOut);
                AssociatedObject.ScaleTo(MinZoom, 250, Easing.CubicInOut);
            }
            else if (AssociatedObject.Scale > MaxZoom)
            {
                AssociatedObject.ScaleTo(MaxZoom, 250, Easing.CubicInOut);
            }
        }

        private void ApplyEffects()
        {
            // Does nothing before attach, and OnAttachedTo calls it again then.
            if (AssociatedObject != null)
            {
                // Builds new commands on each call; passing null removes a command when IsZoomable
                // is false.
                MultiTapEffect.SetDoubleTapCommand(AssociatedObject,
                    IsZoomable ? new ActionCommand<TouchArgs>(OnHandleDoubleTap) : null);
                PanEffect.SetPanUpdatedCommand(AssociatedObject,
                    IsZoomable ? new ActionCommand<PanUpdatedEventArgs>(HandlePan) : null);
                PinchEffect.SetPinchUpdatedCommand(AssociatedObject,
                    IsZoomable ? new ActionCommand<PinchGestureUpdatedEventArgs>(HandlePinch) : null);
            }
        }

        private void EnableGesture()
        {
            _gestureEnabled = true;
        }

        private void TemporarlyDisableGestures()
        {
            // Pan and pinch stay blocked until the debouncer calls EnableGesture.
            _gestureEnabled = false;
            _gestureDebouncer?.Trigger();
        }

        private void OnDisplayInfoChanged(object sender, DisplayInfo e)
        {
            // With no AssociatedObject the lifted comparison is false. Otherwise a zoomed view
            // snaps to MinZoom with zero translation, without animation, and its anchor is left as
            // it is.
            if (IsZoomable && AssociatedObject?.Scale > MinZoom)
            {
                AssociatedObject.TranslationY = AssociatedObject.TranslationX = 0;
                AssociatedObject.Scale = MinZoom;
            }
        }

        /// <summary>
        /// Checks the lower bound first, so when minimum exceeds maximum a value below minimum
        /// returns minimum.
        /// </summary>
        private T Clamp<T>(T value, T minimum, T maximum)
            where T : IComparable
        {
            if (value.CompareTo(minimum) < 0) return minimum;
            if (value.CompareTo(maximum) > 0) return maximum;
            return value;
        }
    }
}
