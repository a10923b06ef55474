/*
 * Shows one view per item of a bound collection in a stack layout inside a scroll view, and
 * scrolls to the last view whenever the stack changes size. Setting ItemsSource subscribes to its
 * change notifications when it offers them and rebuilds every view; setting ItemTemplate also
 * rebuilds. Added items are appended in place, removals rebuild from the source, and a reset
 * clears the views. Each created view gets its item as binding context, and views about to be
 * discarded have their binding context cleared first.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Controls
{
    public class ItemStacker : ExtendedContentView
    {
        public static BindableProperty ItemsSourceProperty = BindableProperty.Create(
            "ItemsSource",
            typeof(ICollection),
            typeof(ItemStacker),
            propertyChanged: OnItemsSourcePropertyChanged,
            defaultBindingMode: BindingMode.OneWay);

        public static BindableProperty ItemTemplateProperty = BindableProperty.Create(
            "ItemTemplate",
            typeof(DataTemplate),
            typeof(ItemStacker),
            propertyChanged: OnItemTemplatePropertyChanged,
            defaultBindingMode: BindingMode.OneWay);

        public static BindableProperty OrientationProperty = BindableProperty.Create(
            nameof(Orientation),
            typeof(StackOrientation),
            typeof(ItemStacker),
            StackOrientation.Horizontal,
            BindingMode.OneWay);

        private readonly ExtendedStackLayout _stacker;
        private readonly ScrollView _scroll;

        public ItemStacker()
        {
            // The stack copies Orientation and HorizontalOptions as they are when the constructor
            // runs; zero spacing places item views edge to edge.
            _stacker = new ExtendedStackLayout
            {
                Orientation = Orientation,
                HorizontalOptions = HorizontalOptions,
                Spacing = 0.0
            };

            // Any resize of the stack, such as after adding a view, triggers a scroll to the end.
            _stacker.SizeChanged += OnStackerSizeChanged;

            // Scroll direction uses the same Orientation value read here: Vertical scrolls
            // vertically, any other value horizontally.
            _scroll = new ScrollView
            {
                Content = _stacker,
                Orientation = Orientation == StackOrientation.Vertical
                    ? ScrollOrientation.Vertical
                    : ScrollOrientation.Horizontal,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never
            };
            Content = _scroll;
        }

        public ICollection ItemsSource
        {
            get => (ICollection)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public StackOrientation Orientation
        {
            get => (StackOrientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        private static void OnItemsSourcePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            (bindable as ItemStacker)?.OnItemsSourceChanged(oldvalue);
        }

        private static void OnItemTemplatePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            (bindable as ItemStacker)?.Recreate();
        }

        private void OnItemsSourceChanged(object oldvalue)
        {
            // Detaching from the old collection before attaching to the new one stops a replaced
            // collection's events from changing these views.
            if (oldvalue is INotifyCollectionChanged old) old.CollectionChanged -= OnItemsSourceCollectionChanged;
            if (ItemsSource is INotifyCollectionChanged changed)
            {
                changed.CollectionChanged += OnItemsSourceCollectionChanged;
            }
            // Every replacement rebuilds the views, so an empty or missing source clears the
            // previous ones.
            Recreate();
        }

        private void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // New items are always appended at the end, whatever their index in the
                    // collection; an item gets a view only when the template produces a View.
                    foreach (object item in e.NewItems)
                        if (ItemTemplate?.CreateContent() is View view)
                        {
                            _stacker.Children.Add(view);
                            view.BindingContext = item;
                        }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // A removal rebuilds all views from the current ItemsSource instead of
                    // locating the matching view.
                    Recreate();
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Binding contexts are cleared before the views are dropped, so discarded
                    // views no longer hold their items.
                    foreach (View child in _stacker.Children) child.BindingContext = null;
                    _stacker.Children.Clear();
                    break;
            }
        }

        private void OnStackerSizeChanged(object sender, EventArgs e)
        {
            // The scroll is queued on the main thread, and any failure is traced instead of
            // escaping the queued callback.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    await _scroll.ScrollToAsync(_stacker.Children.LastOrDefault(), ScrollToPosition.End,
                        true);
                }
                catch (Exception ex)
                {
                    Application.Current.TraceLocal("An error has occurred while scrolling the ItemStacker", ex);
                }
            });
        }

        /// <summary>
        /// Clears all views, stops there if ItemsSource is null, and otherwise creates views in
        /// enumeration order; for example three items with a template returning a Label yield three
        /// Labels bound to those items, while a missing template yields none.
        /// </summary>
        private void Recreate()
        {
            foreach (View child in _stacker.Children) child.BindingContext = null;
            _stacker.Children.Clear();
            if (ItemsSource == null) return;
            foreach (object item in ItemsSource)
                if (ItemTemplate?.CreateContent() is View view)
                {
                    _stacker.Children.Add(view);
                    view.BindingContext = item;
                }
        }
    }
}
