/*
 * Entry that can lift its surroundings out of the keyboard's way. UpdateParentTranslationY is
 * called with the keyboard state; on show in portrait it finds the nearest element, starting with
 * the entry itself, whose TranslationY is non-zero, shifts it up by a density-scaled amount and
 * grows the nearest enclosing ScrollView by the same amount. On hide it restores the saved
 * translation and scroll view size, with the two private fields as the record of what was changed.
 */
using Lantedor.Mobile.Core.Services;
using System;
using Xamarin.Forms;
using DependencyService = Xamarin.Forms.DependencyService;
using Xamarin.Essentials;

namespace Lantedor.Mobile.UI.Core.Components
{
    public class GenEntry : Entry
    {
        private const double TEXT_HEIGHT = 48;

        public static readonly BindableProperty KeyboardAdjustResizeProperty =
            BindableProperty.Create(nameof(KeyboardAdjustResize), typeof(bool), typeof(GenEntry), false);

        public static BindableProperty AutoCapitalizeProperty = BindableProperty.Create(nameof(AutoCapitalize), typeof(bool), typeof(GenEntry), false);

        public bool AutoCapitalize
        {
            get => (bool)GetValue(AutoCapitalizeProperty);
            set => SetValue(AutoCapitalizeProperty, value);
        }

        private double _parentTranslationY = 0;
        private View _parentWithTranslationY = null;
        /// <summary>
        /// Shift distance fixed per instance: Android uses 100 times density with density at least
        /// 3, other platforms 90 times density with density at least 2.5; density 2 gives 300 on
        /// Android and 225 elsewhere, density 3.5 gives 350 on Android.
        /// </summary>
        private double DELTA_TRANSLATION_Y = Device.RuntimePlatform == Device.Android ? 100 * Math.Max(3, DeviceMetricsService.Instance.DeviceDensity) : 90 * Math.Max(2.5, DeviceMetricsService.Instance.DeviceDensity);
        public bool KeyboardAdjustResize
        {
            get
            {
                return (bool)GetValue(KeyboardAdjustResizeProperty);
            }
            set
            {
                SetValue(KeyboardAdjustResizeProperty, value);
            }
        }
        public GenEntry()
        {
            this.BackgroundColor = Color.Transparent;
            // HeightRequest is negative when unset, so only then does the 48-unit TEXT_HEIGHT
            // fallback apply.
            if (HeightRequest < 0) HeightRequest = TEXT_HEIGHT;
        }

        //This function will find the parent with the translation
        public void UpdateParentTranslationY(bool isKeyboardShown)
        {
            // All view changes are queued onto the main thread, so this method returns before the
            // shift or restore happens.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (isKeyboardShown)
                {
                    var displayInfo = DependencyService.Get<IDeviceDisplayInfoService>();
                    // Skipped in landscape and while a shift is already recorded, so repeated show
                    // calls do not stack the offset.
                    if (displayInfo.CurrentDisplayInfo.Orientation == DisplayOrientation.Portrait && _parentWithTranslationY == null)
                    {
                        View p = GetParentWithTranslationY(this);
                        if (p != null)
                        {
                            // The pre-shift value is saved so hide can put it back exactly.
                            _parentTranslationY = p.TranslationY;
                            _parentWithTranslationY = p;
                            p.TranslationY -= DELTA_TRANSLATION_Y;
                            ScrollView sv = GetParentScrollView(this);
                            if (sv != null)
                            {
                                sv.VerticalScrollBarVisibility = ScrollBarVisibility.Never;
                                // The scroll bar is hidden and the requested height grows by the
                                // same delta; hide reverses both.
                                sv.HeightRequest += DELTA_TRANSLATION_Y;
                            }
                        }
                    }
                }
                else
                {
                    ScrollView sv;
                    // Restores only if the parent still sits at the shifted position within 0.5:
                    // with a saved 20 and delta 300, TranslationY must be about -280; if something
                    // else moved it, the parent and ScrollView are left alone.
                    if (_parentWithTranslationY != null && Math.Abs(_parentWithTranslationY.TranslationY - (_parentTranslationY - DELTA_TRANSLATION_Y)) < 0.5)
                    {
                        _parentWithTranslationY.TranslationY = _parentTranslationY;
                        _parentTranslationY = 0;
                        sv = GetParentScrollView(this);
                        if (sv != null)
                        {
                            sv.VerticalScrollBarVisibility = ScrollBarVisibility.Default;
                            sv.HeightRequest -= DELTA_TRANSLATION_Y;
                        }
                    }

                    // Cleared on every hide, so the next show searches the tree again.
                    _parentWithTranslationY = null;
                }

            });
        }

        //Function that iterate parents until it finds one with parameter TranslationY different from 0
        private View GetParentWithTranslationY(View view)
        {
            if (view == null)
                return null;

            // The search includes the starting view, and a parent that is not a View ends it with
            // null.
            if (view.TranslationY != 0)
                return view;
            else
                return GetParentWithTranslationY(view.Parent as View);
        }

        //Function that iterate parents until it finds a ScrollView
        private ScrollView GetParentScrollView(View view)
        {
            if (view == null)
                return null;

            // Like the translation search, this includes the starting view and stops at the first
            // non-View parent.
            ScrollView s = view as ScrollView;
            if (s != null)
            {
                return s;
            }
            else
                return GetParentScrollView(view.Parent as View);
        }

    }
}
