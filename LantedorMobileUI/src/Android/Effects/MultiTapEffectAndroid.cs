/*
 * Turns raw Android touch events on the element's native view into single tap, double tap and long
 * press commands read from the MultiTapEffect attached properties. OnTouch works as the state
 * machine. Down counts taps and records where the first one landed, Move adds up the distance
 * travelled and cancels the gesture past a threshold, and Up either fires a tap or double tap at
 * once or hands the decision to a debouncer. The two debouncers call back into ConfirmSingleTap
 * and OnLongPress, which post the command to the main thread. The touch handler and those
 * callbacks share the tap counter, the origin and the move counters.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Views;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Helpers;
using Lantedor.Mobile.UI.Android.Effects;
using Lantedor.Mobile.UI.Core.Effects;
using Lantedor.Mobile.UI.Core.Extensions;
using Prism.Commands;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using PointExtension = Lantedor.Mobile.UI.Core.Extensions.PointExtension;
using View = Android.Views.View;

[assembly: ResolutionGroupName("UISDK")]
[assembly: ExportEffect(typeof(MultiTapEffectAndroid), nameof(MultiTapEffect))]

namespace Lantedor.Mobile.UI.Android.Effects
{
    /// <summary>
    /// A gesture recognizer for tap, double tap and long press based on touch events.
    /// </summary>
    public class MultiTapEffectAndroid : PlatformEffect
    {
        /// <summary>
        /// Distances are in density-independent units, because OnTouch divides raw pixel
        /// coordinates by the display density.
        /// </summary>
        private const int TIME_FOR_LONGPRESS_MS = 350;
        private const int TIME_FOR_DOUBLETAP_MS = 300;
        private const int TOTAL_MOVE_THRESHOLD = 5;
        private const int DOUBLE_TAP_DISTANCE_THRESHOLD = 40;
        /// <summary>
        /// The fifth Move after a Down starts the long-press debouncer. The long-press command runs
        /// only if at least ten Moves have arrived by the time its posted action executes.
        /// </summary>
        private const int MOVE_EVENT_FOR_LONGPRESS_TRIGGER = 5;
        private const int MOVE_EVENT_FOR_LONGPRESS_VALID = 10;

        private bool _attached;
        private bool _hasLongPressed;
        /// <summary>
        /// When true, a lone tap waits for the double-tap debouncer instead of firing on its Up, so
        /// it is not reported if a second tap follows.
        /// </summary>
        private bool _confirmSingleTap;
        /// <summary>
        /// Counts taps since the last reset; 1 or 2 selects the single or double tap path.
        /// </summary>
        private int _numberOfTap;
        private int _numberOfMoveEventSinceLastDown;
        private double _totalMoveBetweenLastDownAndUp;
        /// <summary>
        /// Point of the first Down in a sequence. Every command reports it, and the double-tap
        /// distance check measures the last touch against it.
        /// </summary>
        private Point _origin;
        private Point _lastTouchCoordinates;
        private Point _previousMoveCoordinates;
        private View _view;
        private Context _context;
        private Debouncer _doubleTapDebouncer;
        private Debouncer _longPressDebouncer;

        protected override void OnAttached()
        {
            // Guard so a repeated attach does not subscribe OnTouch twice or replace the
            // debouncers.
            if (!_attached)
            {
                _view = Control ?? Container;
                _context = _view.Context;
                _view.Touch += OnTouch;
                // Each debouncer is given the callback it eventually runs: OnLongPress here, and
                // ConfirmSingleTap for the double-tap one.
                _longPressDebouncer = new Debouncer(true, OnLongPress, TIME_FOR_LONGPRESS_MS, TIME_FOR_LONGPRESS_MS + 150);
                _doubleTapDebouncer = new Debouncer(true, ConfirmSingleTap, TIME_FOR_DOUBLETAP_MS, TIME_FOR_LONGPRESS_MS);
                _confirmSingleTap = MultiTapEffect.GetConfirmSingleTap(Element);
                _attached = true;
            }
        }

        protected override void OnDetached()
        {
            if (_attached)
            {
                // Unsubscribing can throw if the native view is already disposed; detaching still
                // completes.
                try
                {
                    _view.Touch -= OnTouch;
                }
                catch (ObjectDisposedException)
                {
                    // Do nothing
                }

                _longPressDebouncer?.Dispose();
                _longPressDebouncer = null;

                _doubleTapDebouncer?.Dispose();
                _doubleTapDebouncer = null;

                _context = null;

                _attached = false;
            }
        }

        protected override void OnElementPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnElementPropertyChanged(args);
            // Keeps the confirmation mode in step with the bound property without reattaching.
            if (args.PropertyName == MultiTapEffect.ConfirmSingleTapProperty.PropertyName)
            {
                _confirmSingleTap = MultiTapEffect.GetConfirmSingleTap(Element);
            }
        }

        private void OnTouch(object sender, View.TouchEventArgs e)
        {
            // Converts pixels to density-independent units; a touch at x = 150 px on a density-3
            // screen becomes 50.
            _lastTouchCoordinates = new Point(
                e.Event.GetX() / _context.Resources.DisplayMetrics.Density,
                e.Event.GetY() / _context.Resources.DisplayMetrics.Density);

            switch (e.Event.ActionMasked)
            {
                case MotionEventActions.Down:
                    // Consuming Down makes Android keep delivering the rest of this gesture to the
                    // view.
                    e.Handled = true;
                    _hasLongPressed = false;
                    _numberOfMoveEventSinceLastDown = 0;
                    _totalMoveBetweenLastDownAndUp = 0;
                    _previousMoveCoordinates = _lastTouchCoordinates;
                    _longPressDebouncer?.Cancel();
                    // Only the first Down of a sequence sets the origin and cancels a pending
                    // confirmation. A second Down inside the debounce window just raises the count
                    // to 2.
                    if (_numberOfTap == 0)
                    {
                        InitialTouch();
                    }

                    _numberOfTap++;
                    break;
                // A second finger abandons the whole tap sequence.
                case MotionEventActions.PointerDown:
                    OnTouchCanceled();
                    break;
                case MotionEventActions.Move:
                    _numberOfMoveEventSinceLastDown++;
                    if (_numberOfMoveEventSinceLastDown == MOVE_EVENT_FOR_LONGPRESS_TRIGGER)
                    {
                        _longPressDebouncer?.Trigger();
                    }

                    // Adds the path length between consecutive Move points, not the distance from
                    // the origin. Back-and-forth jitter therefore also counts toward the limit of
                    // 5.
                    _totalMoveBetweenLastDownAndUp += _lastTouchCoordinates.ShortestDistanceToOtherPoint(_previousMoveCoordinates);
                    _previousMoveCoordinates = _lastTouchCoordinates;

                    if (_totalMoveBetweenLastDownAndUp > TOTAL_MOVE_THRESHOLD)
                    {
                        OnTouchCanceled();
                    }
                    break;
                case MotionEventActions.Up:
                    _numberOfMoveEventSinceLastDown = 0;
                    _longPressDebouncer?.Cancel();
                    // Once a long press has been flagged, the Up only resets the count and
                    // produces no tap.
                    if (!_hasLongPressed)
                    {
                        // Without confirmation a lone tap fires immediately, and a second tap
                        // fires the double tap. Otherwise the double-tap debouncer is started and
                        // ConfirmSingleTap decides later.
                        if (!_confirmSingleTap && _numberOfTap == 1)
                        {
                            e.Handled = OnTap();
                            _numberOfTap = 0;
                        }
                        else if (_numberOfTap == 2)
                        {
                            e.Handled = OnDoubleTap();
                            _numberOfTap = 0;
                        }
                        else
                        {
                            _doubleTapDebouncer.Trigger();
                            e.Handled = false;
                        }
                    }
                    else
                    {
                        e.Handled = false;
                        _numberOfTap = 0;
                    }
                    break;
                case MotionEventActions.Cancel:
                    OnTouchCanceled();
                    break;
            }
        }

        private void InitialTouch()
        {
            _origin = _lastTouchCoordinates;
            _doubleTapDebouncer?.Cancel();
        }

        /// <summary>
        /// Drops the sequence and any pending callbacks, so nothing fires for it.
        /// </summary>
        private void OnTouchCanceled()
        {
            _numberOfTap = 0;
            _numberOfMoveEventSinceLastDown = 0;
            _doubleTapDebouncer?.Cancel();
            _longPressDebouncer?.Cancel();
        }

        /// <summary>
        /// Checks each axis on its own rather than the straight-line distance; with threshold 40,
        /// offsets of 30 on X and 35 on Y count as inside.
        /// </summary>
        private bool IsTouchOutsideMoveThreshold(int threshold)
        {
            return Math.Abs(_lastTouchCoordinates.X - _origin.X) > threshold || Math.Abs(_lastTouchCoordinates.Y - _origin.Y) > threshold;
        }

        private bool OnTap()
        {
            _longPressDebouncer?.Cancel();
            // Only an ActionCommand<TouchArgs> is executed. Any other bound command, or none,
            // returns false and leaves the event unhandled.
            if (MultiTapEffect.GetSingleTapCommand(Element) is ActionCommand<TouchArgs> command)
            {
                command.Execute(new TouchArgs(_origin));
                return true;
            }

            return false;
        }

        private bool OnDoubleTap()
        {
            _longPressDebouncer?.Cancel();
            _doubleTapDebouncer?.Cancel();
            // Rejected when the last touch lies more than 40 units from the first tap's origin on
            // either axis.
            if (!IsTouchOutsideMoveThreshold(DOUBLE_TAP_DISTANCE_THRESHOLD) && MultiTapEffect.GetDoubleTapCommand(Element) is ActionCommand<TouchArgs> command)
            {
                command.Execute(new TouchArgs(_origin));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Debouncer callback that turns the pending count into a tap or double tap on the main
        /// thread. It resets the count at once, before the posted action runs, and swallows command
        /// exceptions.
        /// </summary>
        private void ConfirmSingleTap()
        {
            if (_numberOfTap == 1)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        OnTap();
                    }
                    catch
                    {
                        /* ignored */
                    }
                });
            }
            else if (_numberOfTap == 2)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        OnDoubleTap();
                    }
                    catch
                    {
                        /* ignored */
                    }
                });
            }

            _numberOfTap = 0;
        }

        /// <summary>
        /// _hasLongPressed is set even if no command runs, so the following Up gives no tap.
        /// </summary>
        private void OnLongPress()
        {
            _hasLongPressed = true;
            // Requires the last touch to be within 5 units of the origin on each axis and exactly
            // one tap in the sequence.
            if (!IsTouchOutsideMoveThreshold(TOTAL_MOVE_THRESHOLD) && _numberOfTap == 1)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        // Read inside the posted action, so it counts Moves received until then.
                        // An Up before that resets it to 0 and blocks the command.
                        if (_numberOfMoveEventSinceLastDown >= MOVE_EVENT_FOR_LONGPRESS_VALID)
                        {
                            if (MultiTapEffect.GetLongPressCommand(Element) is ActionCommand<TouchArgs> command)
                            {
                                command.Execute(new TouchArgs(_origin));
                            }

                            // The tap count is reset only when the long press passes the move
                            // check.
                            _numberOfTap = 0;
                        }
                    }
                    catch
                    {
                        /* ignored */
                    }
                });
            }
        }
    }
}
