using Lantedor.Mobile.Core.Commands;
using Xamarin.Essentials;
using Xamarin.Forms;


namespace Lantedor.Mobile.Windows.Controls.Extended
{
    /// <summary>
    /// Class ExtendedPicker.
    /// Implements the <see cref="Xamarin.Forms.Picker" />
    /// </summary>
    /// <seealso cref="Xamarin.Forms.Picker" />
    public class ExtendedPicker : Picker
    {

        /// <summary>
        /// The font size property
        /// </summary>
        public static BindableProperty FontSizeProperty = BindableProperty.Create("FontSize", typeof(double), typeof(ExtendedPicker), 14d);
        /// <summary>
        /// Gets or sets the font size.
        /// </summary>
        /// <value>The font size.</value>
        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

    }
}
