/*
 * Card is a content view whose Thumbnail, MainText, SecondaryText and Icon bindable properties
 * hold its data. Only Icon has code-behind logic: its change callback and the constructor both
 * route through OnIconChanged, which writes the glyph for the current Icon onto IconImage.
 */
using Lantedor.Enums;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Windows.Controls.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Card : ExtendedContentView
    {
        /// <summary>
        /// No default value is given, so Thumbnail stays null until it is set or bound.
        /// </summary>
        public static BindableProperty ThumbnailProperty = BindableProperty.Create(nameof(Thumbnail), typeof(ImageSource),
            typeof(Card), defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Defaults to an empty string, and there is no change callback, so this class does nothing
        /// when the value changes.
        /// </summary>
        public static BindableProperty MainTextProperty = BindableProperty.Create(nameof(MainText), typeof(string), typeof(Card), string.Empty,
            BindingMode.OneWay, propertyChanged: null);

        public static BindableProperty SecondaryTextProperty = BindableProperty.Create(nameof(SecondaryText), typeof(string), typeof(Card),
            string.Empty, BindingMode.OneWay, propertyChanged: null);


        /// <summary>
        /// Defaults to Icons.Camera. Bindable properties do not raise the change callback for their
        /// default value, so the constructor sets the initial glyph itself.
        /// </summary>
        public static BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(Icons), typeof(Card),
            Icons.Camera, BindingMode.OneWay, propertyChanged: OnIconPropertyChanged);

        /// <summary>
        ///     Thumbanil of the card.
        /// </summary>
        public ImageSource Thumbnail
        {
            get => (ImageSource)GetValue(ThumbnailProperty);
            set => SetValue(ThumbnailProperty, value);
        }

        /// <summary>
        ///     Text of the card.
        /// </summary>
        public string MainText
        {
            get => (string)GetValue(MainTextProperty);
            set => SetValue(MainTextProperty, value);
        }

        /// <summary>
        ///     Text info of icon.
        /// </summary>
        public string SecondaryText
        {
            get => (string)GetValue(SecondaryTextProperty);
            set => SetValue(SecondaryTextProperty, value);
        }

        /// <summary>
        ///     Icon for the card.
        /// </summary>
        public Icons Icon
        {
            get => (Icons)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        /// <summary>
        ///     A constructor.
        /// </summary>
        public Card()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because IconImage does not exist before then.
            OnIconChanged();
        }

        /// <summary>
        /// The old and new values are ignored; OnIconChanged reads Icon again, which already holds
        /// the new value.
        /// </summary>
        private static void OnIconPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            (bindable as Card)?.OnIconChanged();
        }

        /// <summary>
        /// Update the icon image on changing the value.
        /// </summary>
        private void OnIconChanged()
        {
            IconImage.Glyph = Icon.GetIcon(true);
        }
    }
}
