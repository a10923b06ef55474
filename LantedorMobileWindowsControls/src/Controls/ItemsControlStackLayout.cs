/*
 * Stacks the base items control's item views in an ExtendedStackLayout, with bindable orientation,
 * spacing and item alignment. CreateLayout builds the stack with a transparent background.
 * Depending on the orientation, it also settles the alignment that the base ConstructView applies
 * to every item view it creates. Only a StackOrientation change rebuilds the layout. Spacing and
 * item options are read the next time a layout is created.
 */
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Controls
{
    public class ItemsControlStackLayout : ItemsControlViewBase
    {
        public static readonly BindableProperty StackOrientationProperty = BindableProperty.Create(nameof(StackOrientation), typeof(StackOrientation),
            typeof(ItemsControlStackLayout), StackOrientation.Vertical, BindingMode.TwoWay, propertyChanged: OnPropertyLayoutChanged);

        /// <summary>
        /// The registered name "StackSpacingProperty" differs from the CLR property name
        /// StackSpacing. With no change callback, a new spacing is only picked up when CreateLayout
        /// runs again.
        /// </summary>
        public static BindableProperty StackSpacingProperty = BindableProperty.Create("StackSpacingProperty", typeof(int), typeof(ItemsControlStackLayout), 0, defaultBindingMode: BindingMode.TwoWay);
        public static BindableProperty ItemsHorizontalOptionsProperty = BindableProperty.Create("ItemsHorizontalOptions", typeof(LayoutOptions), typeof(ItemsControlStackLayout), Xamarin.Forms.LayoutOptions.FillAndExpand, defaultBindingMode: BindingMode.TwoWay);
        public static BindableProperty ItemsVerticalOptionsProperty = BindableProperty.Create("ItemsVerticalOptions", typeof(LayoutOptions), typeof(ItemsControlStackLayout), Xamarin.Forms.LayoutOptions.Fill, defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// The new modifier hides the protected base property with a bindable one of the same name.
        /// ConstructView in the base reads the base property, so a value set here reaches item
        /// views only after CreateLayout copies it down.
        /// </summary>
        public new LayoutOptions ItemsHorizontalOptions
        {
            get => (LayoutOptions)GetValue(ItemsHorizontalOptionsProperty);
            set => SetValue(ItemsHorizontalOptionsProperty, value);
        }

        public new LayoutOptions ItemsVerticalOptions
        {
            get => (LayoutOptions)GetValue(ItemsVerticalOptionsProperty);
            set => SetValue(ItemsVerticalOptionsProperty, value);
        }

        public StackOrientation StackOrientation
        {
            get => (StackOrientation)GetValue(StackOrientationProperty);
            set => SetValue(StackOrientationProperty, value);
        }
        public int StackSpacing
        {
            get => (int)GetValue(StackSpacingProperty);
            set => SetValue(StackSpacingProperty, value);
        }

        protected override Layout<View> CreateLayout()
        {
            var stackLayout = new ExtendedStackLayout() { Spacing = StackSpacing, Orientation = StackOrientation, BackgroundColor = Color.Transparent };

            // In a horizontal stack the container fills horizontally, and the bound item options
            // are copied into the base properties used when each item view is built.
            if (StackOrientation == StackOrientation.Horizontal)
            {
                stackLayout.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;

                base.ItemsHorizontalOptions = ItemsHorizontalOptions;
                base.ItemsVerticalOptions = ItemsVerticalOptions;
            }
            else if (StackOrientation == StackOrientation.Vertical)
            {
                // In a vertical stack the container fills vertically instead.
                stackLayout.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;

                // This branch assigns to this class's bindable properties, replacing any bound
                // values with Fill and FillAndExpand. Because those properties are TwoWay, the new
                // values can flow back to a source. The base properties used by ConstructView are
                // not assigned here.
                ItemsHorizontalOptions = Xamarin.Forms.LayoutOptions.Fill;
                ItemsVerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
            }

            return stackLayout;
        }
    }
}
