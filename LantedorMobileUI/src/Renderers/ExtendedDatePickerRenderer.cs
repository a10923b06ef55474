/*
 * Android renderer that, once both the native control and the new ExtendedDatePicker exist, tints
 * the control's background with BorderColor and sets the text size to 14. Both values are set only
 * on attach.
 */
using Android.Content;
using Android.Content.Res;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms.Platform.Android;
using DatePickerRenderer = Xamarin.Forms.Platform.Android.DatePickerRenderer;

namespace Lantedor.Mobile.UI.Renderers
{
    public class ExtendedDatePickerRenderer : DatePickerRenderer
    {
        public ExtendedDatePickerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.DatePicker> e)
        {
            base.OnElementChanged(e);

            if (Control == null || e.NewElement == null)
                return;

            Control.BackgroundTintList = ColorStateList.ValueOf(((ExtendedDatePicker)e.NewElement).BorderColor.ToAndroid());
            // The TextView TextSize setter reads this value as scaled pixels (sp).
            Control.TextSize = 14;
        }
    }
}
