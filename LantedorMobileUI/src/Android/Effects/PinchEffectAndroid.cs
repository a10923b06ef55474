/*
 * Turns two-finger Move events on the element's native view into Started, Running and Completed
 * updates for the PinchUpdatedCommand read from PinchEffect. The first two-pointer Move fixes the
 * origin as the fingers' midpoint relative to the view size, and it captures the view's ScaleX and
 * the finger distance. Each later Move turns the change in finger distance since the previous Move
 * into a scale value. A PointerUp, Up or Cancel ends the pinch once, and the next two-pointer Move
 * starts a new one.
 */
using System;
using System.ComponentModel;
using Android.Views;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.UI.Android.Effects;
using Lantedor.Mobile.UI.Core.Effects;
using PointExtension = Lantedor.Mobile.UI.Core.Extensions.PointExtension;
using static Lantedor.Mobile.UI.Core.Effects.PinchEffect;
using Prism.Commands;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;

[assembly: ExportEffect(typeof(PinchEffectAndroid), nameof(PinchEffect))]

namespace Lantedor.Mobile.UI.Android.Effects
{
    /// <summary>
    /// A pinch effect to apply to <see cref="View"/>
    /// </summary>
    public class PinchEffectAndroid : PlatformEffect
    {
        private bool _attached;
        private bool _pinchStarted;
        /// <summary>
        /// View scale when the pinch began; each step's change is divided by it.
        /// </summary>
        private double _startScale = 1;
        /// <summary>
        /// Finger distance at the previous Move, in raw pixels, since no density conversion is
        /// applied in this effect.
        /// </summary>
        private double _lastDistance;
        /// <summary>
        /// View ScaleX at the previous update, used to pick up any rescaling of the view between
        /// Moves.
        /// </summary>
        private double _previousScale;
        private Point _origin;
        private ActionCommand<PinchGestureUpdatedEventArgs> _command;
        private View _view;

        /// <summary>
        /// Width, height and scale are read from the container when there is one, otherwise from
        /// the touched view.
        /// </summary>
        private View ComputingReferenceView => Container ?? _view;

        protected override void OnAttached()
        {
            if (!_attached)
            {
                _view = Control ?? Container;
                _command = GetPinchUpdatedCommand(Element);
                _view.Touch += OnTouch;
                _attached = true;
            }
        }

        protected override void OnDetached()
        {
            if (_attached)
            {
                _command = null;
                try
                {
                    _view.Touch -= OnTouch;
                }
                catch (ObjectDisposedException)
                {
                    // Do nothing
                }

                _attached = false;
            }
        }

        private void OnTouch(object sender, View.TouchEventArgs e)
        {
            switch (e.Event.ActionMasked)
            {

                case MotionEventActions.Down:
                    e.Handled = true;
                    break;
                case MotionEventActions.Move:
                    // Only moves with exactly two pointers are handled; three or more fingers are
                    // ignored.
                    if (e.Event.PointerCount == 2)
                    {
                        var firstPointerCoords = new Point(e.Event.GetX(), e.Event.GetY());
                        var secondPointerCoords = new Point(e.Event.GetX(1), e.Event.GetY(1));
                        if (!_pinchStarted)
                        {
                            _pinchStarted = true;
                            OnScaleBegin(firstPointerCoords, secondPointerCoords);
                        }
                        else
                        {
                            OnScale(firstPointerCoords, secondPointerCoords);
                        }

                        e.Handled = true;
                    }

                    break;
                case MotionEventActions.PointerUp:
                case MotionEventActions.Cancel:
                case MotionEventActions.Up:
                    OnScaleEnd();
                    break;
            }
        }

        private void OnScale(Point firstPointerCoords, Point secondPointerCoords)
        {
            var distanceX = PointExtension.ShortestDistanceToOtherPoint(secondPointerCoords, firstPointerCoords);
            // Per-step ratio against the previous Move, not against the pinch start.
            var currentScale = distanceX / _lastDistance;
            _lastDistance = distanceX;

            // How much the view's ScaleX changed since the last update; it is 1 if nothing
            // rescaled the view in between.
            var relativeScale = ComputingReferenceView.ScaleX / _previousScale;
            // With start scale 2 and fingers going from 100 to 120 px, currentScale is 1.2 and
            // totalScale is 1 + 0.2 / 2 = 1.1. With the view unchanged, 1.1 is sent.
            var totalScale = 1 + (currentScale - 1) / _startScale;

            _previousScale = ComputingReferenceView.ScaleX;
            _command.Execute(new PinchGestureUpdatedEventArgs(GestureStatus.Running, totalScale * relativeScale, _origin));
        }

        private void OnScaleBegin(Point firstPointerCoords, Point secondPointerCoords)
        {
            // Midpoint normalized by view size: pointers at (100, 200) and (300, 400) on a 400 x
            // 800 view give (0.5, 0.375).
            var originX = (firstPointerCoords.X + secondPointerCoords.X) / 2;
            var originY = (firstPointerCoords.Y + secondPointerCoords.Y) / 2;
            originX /= ComputingReferenceView.Width;
            originY /= ComputingReferenceView.Height;
            _origin = new Point(originX, originY);

            // ScaleX alone stands for the view's scale on both axes.
            _startScale = ComputingReferenceView.ScaleX;
            _previousScale = _startScale;
            _lastDistance = PointExtension.ShortestDistanceToOtherPoint(secondPointerCoords, firstPointerCoords);

            // Started carries the view's current scale rather than a per-step ratio.
            _command.Execute(new PinchGestureUpdatedEventArgs(GestureStatus.Started, _startScale, _origin));
        }

        private void OnScaleEnd()
        {
            // Guard so only one Completed is sent per pinch.
            if (_pinchStarted)
            {
                _command.Execute(new PinchGestureUpdatedEventArgs(GestureStatus.Completed));
                _pinchStarted = false;
            }
        }
    }
}
