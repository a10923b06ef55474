/*
 * Android renderer that tints the native control of an ExtendedTimePicker with BorderColor on
 * attach and again whenever BorderColorProperty changes. The tint is wrapped in a single-color
 * ColorStateList, so the same color applies in every view state.
 */
using Android.Content;
using Android.Content.Res;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms.Platform.Android;
using TimePickerRenderer = Xamarin.Forms.Platform.Android.TimePickerRenderer;

namespace Lantedor.Mobile.UI.Renderers
{
    public class ExtendedTimePickerRenderer : TimePickerRenderer
    {
        public ExtendedTimePickerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.TimePicker> e)
        {
            base.OnElementChanged(e);

            if (Control == null || e.NewElement == null)
                return;

            // Runs only when both the native control and the new element exist; when NewElement is
            // null the tint is left as is.
            Control.BackgroundTintList = ColorStateList.ValueOf(((ExtendedTimePicker)e.NewElement).BorderColor.ToAndroid());
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == ExtendedTimePicker.BorderColorProperty.PropertyName)
            {
                // Control may already be gone when a late notification arrives, hence the check.
                if (Control != null && sender is ExtendedTimePicker control)
                {
                    Control.BackgroundTintList = ColorStateList.ValueOf(control.BorderColor.ToAndroid());
                }
            }
        }
    }
}
