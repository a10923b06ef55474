/*
 * Reports a one-finger drag on the element's native view to the PanUpdatedCommand read from
 * PanEffect, as Started, Running and Completed updates. OnTouch consumes Down so that the later
 * events arrive. The first single-pointer Move starts the pan and becomes the origin, and each
 * later Move is sent as an offset from it. Any lift, cancel or outside event completes the pan
 * once. A finger still down after another lifts therefore begins a new pan with a fresh origin.
 */
using System;
using Android.Content;
using Android.Views;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.UI.Android.Effects;
using Lantedor.Mobile.UI.Core.Effects;
using static Lantedor.Mobile.UI.Core.Effects.PanEffect;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;

[assembly: ExportEffect(typeof(PanEffectAndroid), nameof(PanEffect))]

namespace Lantedor.Mobile.UI.Android.Effects
{
    public class PanEffectAndroid : PlatformEffect
    {
        private bool _attached;
        private bool _panStarted;
        private Context _context;
        private Point _origin;
        private ActionCommand<Xamarin.Forms.PanUpdatedEventArgs> _command;
        private View _view;

        /// <summary>
        /// Translation and scale are read from the container when there is one, even though _view,
        /// which receives touches, prefers the control.
        /// </summary>
        private View ComputingReferenceView => Container ?? _view;

        protected override void OnAttached()
        {
            if (!_attached)
            {
                _view = Control ?? Container;
                // Read once at attach; no property-change handler updates it later.
                _command = GetPanUpdatedCommand(Element);
                _context = _view.Context;
                _view.Touch += OnTouch;
                _attached = true;
            }
        }

        protected override void OnDetached()
        {
            if (_attached)
            {
                _command = null;
                _context = null;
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
            // Adds translation divided by scale, then converts to density-independent units; x =
            // 300 px, TranslationX 60, ScaleX 2, density 3 gives (300 + 30) / 3 = 110.
            var fingerCoordinates = new Point(
                (e.Event.GetX() + ComputingReferenceView.TranslationX / ComputingReferenceView.ScaleX) / _context.Resources.DisplayMetrics.Density,
                (e.Event.GetY() + ComputingReferenceView.TranslationY / ComputingReferenceView.ScaleY) / _context.Resources.DisplayMetrics.Density);

            switch (e.Event.ActionMasked)
            {
                case MotionEventActions.Down:
                    e.Handled = true;
                    break;
                case MotionEventActions.Move:
                    // Moves with more than one pointer neither start nor advance the pan.
                    if (e.Event.PointerCount == 1)
                    {
                        if (!_panStarted)
                        {
                            _panStarted = true;
                            OnPanBegin(fingerCoordinates);
                        }
                        else
                        {
                            OnPan(fingerCoordinates);
                        }

                        e.Handled = true;
                    }
                    break;
                case MotionEventActions.Outside:
                case MotionEventActions.PointerUp:
                case MotionEventActions.Cancel:
                case MotionEventActions.Up:
                    OnPanEnd();
                    break;
            }
        }

        /// <summary>
        /// Offset from the first Move point, not the Down point; origin (10, 20) and finger (25, 5)
        /// give (15, -15).
        /// </summary>
        private void OnPan(Point fingerCoords)
        {
            double distanceX = fingerCoords.X - _origin.X;
            double distanceY = fingerCoords.Y - _origin.Y;

            _command.Execute(new Xamarin.Forms.PanUpdatedEventArgs(GestureStatus.Running, 0, distanceX, distanceY));
        }

        private void OnPanBegin(Point fingerCoords)
        {
            _origin = fingerCoords;

            _command.Execute(new Xamarin.Forms.PanUpdatedEventArgs(GestureStatus.Started, 0));
        }

        private void OnPanEnd()
        {
            // Guard so only one Completed is sent per pan, however many end actions arrive.
            if (_panStarted)
            {
                _command.Execute(new Xamarin.Forms.PanUpdatedEventArgs(GestureStatus.Completed, 0));
                _panStarted = false;
            }
        }
    }
}
