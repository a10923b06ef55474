/*
 * Table view that carries four one-way bindable display settings. One is a flag for empty section
 * headers, defaulting to false. The others are colours for the header divider, the header text and
 * the refresh control, each defaulting to Color.Default. The class only stores these values.
 * ScrollEnabled stands apart as a plain auto-property defaulting to true.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Components
{
    public class ExtendedTableView : TableView
    {
        public static BindableProperty EmptySectionHeadersProperty = BindableProperty.Create(nameof(EmptySectionHeaders), typeof(bool),
                                                                                                typeof(ExtendedTableView), false,
                                                                                                BindingMode.OneWay);

        public bool EmptySectionHeaders
        {
            get => (bool)GetValue(EmptySectionHeadersProperty);
            set => SetValue(EmptySectionHeadersProperty, value);
        }


        /// <summary>
        /// Color.Default marks this colour as unset rather than giving it any concrete value; the
        /// header text and refresh colours below start the same way.
        /// </summary>
        public static BindableProperty HeaderDividerColorProperty = BindableProperty.Create(nameof(HeaderDividerColor), typeof(Color),
                                                                                                typeof(ExtendedTableView), Color.Default,
                                                                                                BindingMode.OneWay);

        public Color HeaderDividerColor
        {
            get => (Color)GetValue(HeaderDividerColorProperty);
            set => SetValue(HeaderDividerColorProperty, value);
        }

        public static BindableProperty HeaderTextColorProperty = BindableProperty.Create(nameof(HeaderTextColor), typeof(Color),
                                                                                               typeof(ExtendedTableView), Color.Default,
                                                                                               BindingMode.OneWay);

        public Color HeaderTextColor
        {
            get => (Color)GetValue(HeaderTextColorProperty);
            set => SetValue(HeaderTextColorProperty, value);
        }


        public static BindableProperty RefreshControlColorProperty = BindableProperty.Create(nameof(RefreshControlColor), typeof(Color),
                                                                                                typeof(ExtendedTableView), Color.Default,
                                                                                                BindingMode.OneWay);

        public Color RefreshControlColor
        {
            get => (Color)GetValue(RefreshControlColorProperty);
            set => SetValue(RefreshControlColorProperty, value);
        }


        public ExtendedTableView()
        {
        }

        /// <summary>
        /// This is not a bindable property, so bindings cannot target it, and changing it raises no
        /// property-change notification.
        /// </summary>
        public bool ScrollEnabled { get; set; } = true;
    }
}
