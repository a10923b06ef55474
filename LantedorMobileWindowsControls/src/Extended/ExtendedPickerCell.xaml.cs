/*
 * A table cell shows a line of text, and tapping it opens a picker whose choices come from
 * PickerValues. Bindable properties hold the cell's options, such as arrow visibility, padding,
 * font size, text and the selected value. The constructor wires the cell's Command to a tap
 * handler and then builds the layout. The tap handler queues a focus call on the named picker
 * element _picker on the main thread. ItemDisplayBinding bypasses the bindable store and reads and
 * writes _picker directly.
 */
using System.Collections;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Windows.Controls.Extended
{
    public partial class ExtendedPickerCell : ExtendedViewCell
    {
        /// <summary>
        /// Property for showing the Arrow or not
        /// </summary>
        public static BindableProperty IsArrowVisibleProperty = BindableProperty.Create("IsArrowVisible", typeof(bool),
            typeof(ExtendedPickerCell),
            true,
            BindingMode.OneWay);

        /// <summary>
        /// padding Property
        /// </summary>
        public static BindableProperty PaddingProperty = BindableProperty.Create("Padding",
            typeof(Thickness),
            typeof(ExtendedPickerCell),
            new Thickness(0),
            BindingMode.OneWay,
            null,
            OnPropertyPaddingChanged);

        /// <summary>
        /// RightFontSize Property
        /// </summary>
        public static BindableProperty RightFontSizeProperty = BindableProperty.Create("RightFontSize",
            typeof(double),
            typeof(ExtendedPickerCell),
            14.0,
            BindingMode.OneWay);

        /// <summary>
        /// SelectedValue Property
        /// </summary>
        public static BindableProperty SelectedValueProperty = BindableProperty.Create("SelectedValue",
            typeof(object),
            typeof(ExtendedPickerCell),
            null,
            BindingMode.OneWay);

        /// <summary>
        /// Text Value Property
        /// </summary>
        public static BindableProperty TextProperty = BindableProperty.Create("Text",
            typeof(string),
            typeof(ExtendedPickerCell),
            null,
            BindingMode.OneWay);

        /// <summary>
        /// Values Property
        /// </summary>
        public static BindableProperty PickerValuesProperty = BindableProperty.Create("PickerValues",
            typeof(IList),
            typeof(ExtendedPickerCell),
            null,
            BindingMode.OneWay);

        /// <summary>
        /// Constructor for the ExtendedPickerCell
        /// </summary>
        public ExtendedPickerCell()
        {
            // Tapping the cell runs OnCommandTapExecute. The handler reads _picker only when it
            // runs, so it can be wired up before InitializeComponent creates the picker.
            Command = new ActionCommand(OnCommandTapExecute);

            InitializeComponent();
        }

        /// <summary>Whether to show or not the arrow at the right</summary>
        public bool IsArrowVisible
        {
            get { return (bool) GetValue(IsArrowVisibleProperty); }
            set { SetValue(IsArrowVisibleProperty, value); }
        }

        /// <summary>
        /// Picker binding
        /// </summary>
        public BindingBase ItemDisplayBinding
        {
            // This is a plain property, not a BindableProperty, so it cannot be the target of a
            // binding on the cell. Each get and set goes straight to the picker's own
            // ItemDisplayBinding.
            get { return _picker.ItemDisplayBinding; }
            set { _picker.ItemDisplayBinding = value; }
        }

        /// <summary>
        /// Padding value
        /// </summary>
        public Thickness Padding
        {
            get { return (Thickness) GetValue(PaddingProperty); }
            set { SetValue(PaddingProperty, value); }
        }

        /// <summary>
        /// Values List for the Picker
        /// </summary>
        public IList PickerValues
        {
            get { return (IList) GetValue(PickerValuesProperty); }
            set { SetValue(PickerValuesProperty, value); }
        }

        /// <summary>
        /// Font size for the picker value in the cell
        /// </summary>
        public double RightFontSize
        {
            get { return (double) GetValue(RightFontSizeProperty); }
            set { SetValue(RightFontSizeProperty, value); }
        }

        /// <summary>
        /// value for the picker
        /// </summary>
        public object SelectedValue
        {
            // The value is returned uncast as object, so any item type from PickerValues fits.
            get { return GetValue(SelectedValueProperty); }
            set { SetValue(SelectedValueProperty, value); }
        }

        /// <summary>
        /// Text displayed in cell
        /// </summary>
        public string Text
        {
            get { return (string) GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private void OnPaddingChanged()
        {
        }

        private void OnCommandTapExecute()
        {
            // The focus change is queued on the UI thread, so it runs there even if the command
            // fires from another thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                // Unfocusing an already focused picker first means every tap ends with Focus being
                // called on a picker that is not focused.
                if (_picker.IsFocused)
                    _picker.Unfocus();

                _picker.Focus();
            });
        }

        /// <summary>
        /// BindableProperty.Create needs a static callback, so this forwards to the instance
        /// method. The 'as' cast with '?.' quietly skips any bindable that is not an
        /// ExtendedPickerCell.
        /// </summary>
        private static void OnPropertyPaddingChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            (bindable as ExtendedPickerCell)?.OnPaddingChanged();
        }
    }
}
