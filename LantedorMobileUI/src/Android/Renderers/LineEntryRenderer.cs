/*
 * Android entry renderer that, for a LineEntry using the text keyboard, sets the native input type
 * to the visible-password variation. The same assignment runs when the element is attached and
 * whenever its Keyboard property changes. A Keyboard set later in the element's life therefore
 * ends with the same input type.
 */
using Android.Content;
using Android.Text;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.UI.Renderers;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Lantedor.Mobile.UI.Android.Renderers
{
    /// <inheritdoc />
    public class LineEntryRenderer : ExtendedEntryRenderer
    {
        #region Constructors

        public LineEntryRenderer(Context context) : base(context)
        {
        }

        #endregion

        /// <inheritdoc />
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement is LineEntry selectableEntry && selectableEntry.Keyboard == Keyboard.Text && Control != null)
            {
                // The visible-password variation usually turns off suggestions and auto-correction
                // on the soft keyboard while the text stays readable.
                Control.InputType = InputTypes.TextVariationVisiblePassword;
            }
        }

        /// <inheritdoc />
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // This runs after the base handler, so it is the last input-type assignment for a
            // keyboard change; keyboards other than Text keep whatever the base sets.
            if (e.PropertyName == InputView.KeyboardProperty.PropertyName)
            {
                if (Control != null 
                    && Element is LineEntry selectableEntry 
                    && selectableEntry.Keyboard == Keyboard.Text)
                {
                    Control.InputType = InputTypes.TextVariationVisiblePassword;
                }
            }
        }
    }
}
