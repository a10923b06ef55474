/*
 * Presents the items of the base items control in a grid, using a MultiViewLayout configured from
 * a row count, a column count and two spacings. A change to NbRows, RowSpacing or ColumnSpacing
 * goes through the base OnPropertyLayoutChanged. A change to NbColumns goes through its own
 * handler. Both paths end in RearrangeLayout, which asks CreateLayout for a fresh layout built
 * from the current values and moves the existing item views into it. Null row and column counts
 * are handed to MultiViewLayout unchanged.
 */
using System.IO;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Controls
{
    public class ItemsControlAutoGridLayout : ItemsControlViewBase
    {
        /// <summary>
        /// Defaults to null. Changing it rebuilds the layout through the base class's
        /// OnLayoutChanged.
        /// </summary>
        public static readonly BindableProperty NbRowsProperty = BindableProperty.Create(nameof(NbRows), typeof(int?), typeof(ItemsControlAutoGridLayout), default(int?), BindingMode.TwoWay, propertyChanged: OnPropertyLayoutChanged);
        public int? NbRows
        {
            get => (int?)GetValue(NbRowsProperty);
            set => SetValue(NbRowsProperty, value);
        }

        public static readonly BindableProperty NbColumnsProperty = BindableProperty.Create(nameof(NbColumns), typeof(int?), typeof(ItemsControlAutoGridLayout), default(int?), BindingMode.TwoWay, propertyChanged: OnPropertyNbColumnsChanged);
        public int? NbColumns
        {
            get => (int?)GetValue(NbColumnsProperty);
            set => SetValue(NbColumnsProperty, value);
        }

        /// <summary>
        /// Both spacings default to 1 and trigger the same rebuild as NbRows when changed.
        /// </summary>
        public static readonly BindableProperty ColumnSpacingProperty = BindableProperty.Create(nameof(ColumnSpacing), typeof(double), typeof(ItemsControlAutoGridLayout), 1D, BindingMode.TwoWay, propertyChanged: OnPropertyLayoutChanged);
        public double ColumnSpacing
        {
            get => (double)GetValue(ColumnSpacingProperty);
            set => SetValue(ColumnSpacingProperty, value);
        }
        
        public static readonly BindableProperty RowSpacingProperty = BindableProperty.Create(nameof(RowSpacing), typeof(double), typeof(ItemsControlAutoGridLayout), 1D, BindingMode.TwoWay, propertyChanged: OnPropertyLayoutChanged);
        public double RowSpacing
        {
            get => (double)GetValue(RowSpacingProperty);
            set => SetValue(RowSpacingProperty, value);
        }

        /// <summary>
        /// Adds nothing to the base behaviour. Placement of the children is left to the hosted
        /// layout.
        /// </summary>
        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            base.LayoutChildren(x, y, width, height);
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            return base.OnMeasure(widthConstraint, heightConstraint);
        }

        /// <summary>
        /// Called by the base ResetList and RearrangeLayout. The current property values are copied
        /// once into the new layout, so a later change only takes effect through another rebuild.
        /// </summary>
        protected override Layout<View> CreateLayout()
        {
            return new MultiViewLayout
            {
                NbRows = this.NbRows,
                NbColumns = this.NbColumns,
                RowSpacing = this.RowSpacing,
                ColumnSpacing = this.ColumnSpacing
            };
        }

        /// <summary>
        /// Calls RearrangeLayout directly rather than going through OnLayoutChanged. If the
        /// bindable is not this control type, it does nothing.
        /// </summary>
        private static void OnPropertyNbColumnsChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = bindable as ItemsControlAutoGridLayout;

            if (control != null)
                control.RearrangeLayout();
        }
    }
}
