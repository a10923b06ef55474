/*
 * Draws a rounded badge: the Frame wraps one white, centred, 12-point label. Text and BadgeColor
 * are bindable, and each change callback copies its new value straight onto the label or the
 * frame.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls
{
    /// <summary>
    /// A small rounded badge showing a short text, such as a count, on the badge color.
    /// </summary>
    public class BadgeView : Frame
    {
        /// <summary>
        /// The callback writes each new value into the inner label, so a bound or set Text shows at
        /// once; null leaves the label empty.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(BadgeView),
            propertyChanged: (bindable, oldValue, newValue) => ((BadgeView)bindable)._label.Text = (string)newValue);

        /// <summary>
        /// BadgeColor is copied into the frame's own BackgroundColor; with the Color.Default
        /// default the frame keeps its platform background.
        /// </summary>
        public static readonly BindableProperty BadgeColorProperty = BindableProperty.Create(nameof(BadgeColor), typeof(Color), typeof(BadgeView), Color.Default,
            propertyChanged: (bindable, oldValue, newValue) => ((BadgeView)bindable).BackgroundColor = (Color)newValue);

        private readonly Label _label = new Label { FontSize = 12, TextColor = Color.White, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };

        public BadgeView()
        {
            // With no vertical padding, the 12-point label sets the height; the radius of 10
            // rounds the ends around short texts.
            Padding = new Thickness(6, 0);
            CornerRadius = 10;
            HasShadow = false;
            Content = _label;
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color BadgeColor
        {
            get => (Color)GetValue(BadgeColorProperty);
            set => SetValue(BadgeColorProperty, value);
        }
    }
}
