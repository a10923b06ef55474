using System.Windows.Input;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Windows.Controls.Controls
{
    /// <summary>
    /// Reusable tile component
    /// </summary>
    [XamlCompilation( XamlCompilationOptions.Compile )]
    public partial class Tile : ExtendedContentView
    {
        /// <summary>
        /// Main text color
        /// </summary>
        public static BindableProperty MainTextColorProperty = BindableProperty.Create( nameof( MainTextColor ), typeof(Color), typeof(Tile), (Color)Application.Current.Resources[ "ForegroundColor" ], BindingMode.OneWay );

        /// <summary>
        /// Main text
        /// </summary>
        public static BindableProperty MainTextProperty = BindableProperty.Create( nameof( MainText ), typeof(string), typeof(Tile), null, BindingMode.OneWay );

        /// <summary>
        /// Secondary text
        /// </summary>
        public static BindableProperty SecondaryTextProperty = BindableProperty.Create( nameof( SecondaryText ), typeof(string), typeof(Tile), null, BindingMode.OneWay );

        /// <summary>
        /// Thumbnail image
        /// </summary>
        public static BindableProperty ThumbnailProperty = BindableProperty.Create( nameof( Thumbnail ), typeof(ImageSource), typeof(Tile), null, BindingMode.OneWay );

        /// <summary>
        /// Icon family and name to display in the middle of the tile instead of thumbnail
        /// </summary>
        public static BindableProperty IconProperty = BindableProperty.Create( nameof( Icon ), typeof(string), typeof(Tile), "ion-ios-camera", BindingMode.TwoWay );

        /// <summary>
        /// Command, bound to the info button, taking no parameters
        /// </summary>
        public static BindableProperty InfoCommandProperty = BindableProperty.Create( nameof( InfoCommand ), typeof(ICommand), typeof(Tile), null, BindingMode.OneWay );

        /// <summary>
        /// Constructor. Initializes the XAML view
        /// </summary>
        public Tile()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Main Text Color
        /// </summary>
        public Color MainTextColor
        {
            // The default comes from Application.Current.Resources["ForegroundColor"] when the
            // type is first loaded, so the application and that resource must exist before any
            // Tile is created, or type initialization fails.
            get => (Color)GetValue( MainTextColorProperty );
            set => SetValue( MainTextColorProperty, value );
        }

        /// <summary>
        /// Main Text
        /// </summary>
        public string MainText
        {
            // Hidden only when null, so an empty string keeps the label's margin. Text longer than
            // 30 characters switches to Micro size and wraps to at most two lines.
            get => (string)GetValue( MainTextProperty );
            set => SetValue( MainTextProperty, value );
        }

        /// <summary>
        /// Secondary Text
        /// </summary>
        public string SecondaryText
        {
            // Shown on one tail-truncated line beside the info button, and hidden only when null.
            get => (string)GetValue( SecondaryTextProperty );
            set => SetValue( SecondaryTextProperty, value );
        }

        /// <summary>
        /// Thumbnail image to display in the middle of the tile
        /// </summary>
        public ImageSource Thumbnail
        {
            // A null value shows the Icon glyph instead. A StreamImageSource shows both the glyph
            // and the picture, with the picture drawn over the glyph.
            get => (ImageSource)GetValue( ThumbnailProperty );
            set => SetValue( ThumbnailProperty, value );
        }

        /// <summary>
        /// Family and name of icon to display in the middle of the tile. For example: "ion-ios-camera"
        /// </summary>
        public string Icon
        {
            // Used as the glyph of a 64-unit FontImageSource in the "GenFont" family, so the
            // string must match a name that font resolves. It is hidden when a non-stream
            // Thumbnail is set.
            get => (string)GetValue( IconProperty );
            set => SetValue( IconProperty, value );
        }

        /// <summary>
        /// Command, bound to the info button, taking no parameters
        /// </summary>
        public ICommand InfoCommand
        {
            // The info button is shown only when this is non-null and is invoked without a
            // parameter.
            get => (ICommand)GetValue( InfoCommandProperty );
            set => SetValue( InfoCommandProperty, value );
        }
    }
}
