/*
 * Android renderer that gives ExtendedButton elements a line limit, an end ellipsis and a separate
 * disabled text color. When the element is attached, it applies MaxLines to the native AppCompat
 * button and then sets the text color. After that, each change of IsEnabled reapplies only the
 * color. UpdateTextColor uses DisabledTextColor when the element is disabled and the element's
 * TextColor otherwise, and passes the chosen color to the native view as a single-color
 * ColorStateList.
 */
using Lantedor.Mobile.UI.Core.Components;
using Android.Content;
using AndroidX.AppCompat.Widget;
using Android.Text;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.FastRenderers;
using ButtonRenderer = Xamarin.Forms.Platform.Android.FastRenderers.ButtonRenderer;

namespace Lantedor.Mobile.UI.Renderers
{
    public class ExtendedButtonRenderer : ButtonRenderer
    {
        public ExtendedButtonRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);

            if (Control == null || Element == null)
                return;

            var extendedButton = Element as ExtendedButton;
            var maxLines = extendedButton.MaxLines;

            if (extendedButton != null)
            {
                // A MaxLines of -1 leaves the native line limit untouched.
                if (maxLines != -1)
                {
                    Control.SetMaxLines(maxLines);
                }

                // The ellipsis is set only when more than one line is allowed, so MaxLines of 1 or
                // -1 keeps the native truncation behavior.
                if (maxLines > 1)
                {
                    Control.Ellipsize = TextUtils.TruncateAt.End;
                }
            }

            // Runs after the line settings so the first color matches the enabled state at attach
            // time.
            UpdateTextColor();
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (Control == null || Element == null)
                return;

            if (e.PropertyName == Xamarin.Forms.Button.IsEnabledProperty.PropertyName)
            {
                UpdateTextColor();
            }
        }

        private void UpdateTextColor()
        {
            var extendedButton = Element as ExtendedButton;
            var appCompatButton = Control;

            if (extendedButton != null && appCompatButton != null)
            {
                // ColorStateList.ValueOf gives one color for every state, so the color has to be
                // swapped here each time IsEnabled changes.
                if (!Element.IsEnabled)
                {
                    appCompatButton.SetTextColor(Android.Content.Res.ColorStateList.ValueOf(extendedButton.DisabledTextColor.ToAndroid()));
                }
                else
                {
                    appCompatButton.SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Element.TextColor.ToAndroid()));
                }
            }
        }
    }
}
