/*
 * Gives the element's native view an Android elevation shadow whose outline is a strip along the
 * bottom edge, sized and offset by the ShadowEffect distance and radius properties. OnAttached
 * converts those values from density-independent units to pixels and installs a
 * ShadowOutlineProvider. OnDetached sets the elevation back to 0. Both do nothing below Lollipop,
 * and they write exceptions to the console instead of throwing them.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Lantedor.Mobile.UI.Android.Effects;
using Lantedor.Mobile.UI.Core.Effects;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;

[assembly: ExportEffect(typeof(ShadowEffectAndroid), nameof(ShadowEffect))]

namespace Lantedor.Mobile.UI.Android.Effects
{
    /// <summary>
    /// A shadow effect to apply to <see cref="View"/> on Android.
    /// </summary>
    public class ShadowEffectAndroid : PlatformEffect
    {
        private bool _attached;
        private View _view;

        /// <inheritdoc />
        protected override void OnAttached()
        {
            if (!_attached)
            {
                // Elevation and outline providers need API 21; returning here leaves _attached
                // false.
                if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
                {
                    return;
                }

                try
                {
                    _view = Container ?? Control;
                    _view.Elevation = 5f;
                    // Converts to pixels and truncates; a distance of 3 at density 2.5 gives 7.
                    var distanceX = (int)(ShadowEffect.GetDistanceX(Element) * GetDensity());
                    var distanceY = (int)(ShadowEffect.GetDistanceY(Element) * GetDensity());
                    var radius = (int)(ShadowEffect.GetRadius(Element) * GetDensity());
                    _view.OutlineProvider = new ShadowOutlineProvider(distanceX, distanceY, radius);

                    // If using an ancestor container
                    // avoid clipping the shadow outside of the _view parent
                    ((ViewGroup)_view?.Parent)?.SetClipToPadding(false);
                    // Set only after every step succeeds, so after a failed attach OnDetached does
                    // nothing.
                    _attached = true;
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Exception while ShadowEffect.{nameof(OnAttached)}: {ex.Message}");
                }
            }
        }

        /// <inheritdoc />
        protected override void OnDetached()
        {
            if (_attached)
            {
                if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
                {
                    return;
                }

                try
                {
                    // _attached is cleared only if resetting the elevation succeeds.
                    _view.Elevation = 0;
                    _attached = false;
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Exception while ShadowEffect.{nameof(OnDetached)}: {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Density comes from the current activity rather than from the view's own context.
        /// </summary>
        private static float GetDensity() => CrossCurrentActivity.Current.Activity.Resources.DisplayMetrics.Density;

        private class ShadowOutlineProvider : ViewOutlineProvider
        {
            private int _offsetX;
            private int _offsetY;
            private int _radius;

            public ShadowOutlineProvider(int offsetX, int offsetY, int radius)
            {
                _offsetX = offsetX;
                _offsetY = offsetY;
                _radius = radius;
            }

            public override void GetOutline(View view, Outline outline)
            {
                // A strip _radius tall at the bottom, shifted by the offsets; for a 300 x 100 view
                // with offsets (6, 9) and radius 15, the rectangle is (6, 94, 306, 109).
                outline?.SetRect(_offsetX, view.Height + (_offsetY - _radius), view.Width + _offsetX, view.Height + _offsetY);
            }
        }
    }
}
