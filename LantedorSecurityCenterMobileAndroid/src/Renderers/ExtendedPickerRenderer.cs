/*
 * Android renderer for ExtendedPicker. Once the native control exists, it makes the control's
 * background transparent and applies the element's font size to it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Content;
using Android.Text;
using Lantedor.SecurityCenterMobile.Android.Renderers;
using Lantedor.Mobile.Windows.Controls.Extended;

[assembly: ExportRenderer(typeof(ExtendedPicker), typeof(ExtendedPickerRenderer))]
namespace Lantedor.SecurityCenterMobile.Android.Renderers
{
    public sealed class ExtendedPickerRenderer : PickerRenderer
    {
        public ExtendedPickerRenderer(Context context)
            : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            // Exits when there is no native control yet or when the element is not an
            // ExtendedPicker. In those cases the base setup is left as is.
            if (Control == null || !(Element is ExtendedPicker picker)) return;

            Control.SetBackgroundColor(Color.Transparent.ToAndroid());
            // FontSize is a double and the native TextSize is a float, so the value is narrowed
            // through Java.Lang.Float.
            Control.TextSize = new Java.Lang.Float(picker.FontSize).FloatValue();
            // This will read only from the spinner
            Control.InputType = InputTypes.Null;
        }
    }
}
