/*
 * Extends GenEntry, keeping its keyboard shifting, with two bindable colors for the border and the
 * cursor.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Components
{
    public class LineEntry : GenEntry
    {
        /// <summary>
        /// Default border is white with alpha 25 of 255, about 10 percent opacity.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(LineEntry), Color.FromRgba(255, 255, 255, 25));

        public Color BorderColor
        {
            get
            {
                return (Color)GetValue(BorderColorProperty);
            }
            set
            {
                SetValue(BorderColorProperty, value);
            }
        }

        /// <summary>
        /// Color.Default leaves the cursor in the platform's own color.
        /// </summary>
        public static readonly BindableProperty CursorColorProperty =
            BindableProperty.Create(nameof(CursorColor), typeof(Color), typeof(LineEntry), Color.Default);

        public Color CursorColor
        {
            get
            {
                return (Color)GetValue(CursorColorProperty);
            }
            set
            {
                SetValue(CursorColorProperty, value);
            }
        }
    }
}
