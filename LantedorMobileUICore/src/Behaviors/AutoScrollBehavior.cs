/*
 * Keeps a ListView scrolled to its last item as its bound collection changes. Attaching hooks the
 * list's item visibility events and builds a Debouncer around ScrollToLast. Collection changes,
 * source replacement and attachment all call Trigger on that debouncer. IsEnabled gates each
 * scroll, and when SmartAutoScroll is on the visibility handlers set IsEnabled, so auto-scroll
 * stops while the last row is off screen and resumes once it comes back into view.
 */
namespace Lantedor.Mobile.UI.Core.Behaviors;

using System.Collections;
using System.Collections.Specialized;
using Lantedor.Mobile.Core.Helpers;
using Lantedor.Mobile.Core.Mvvm;
using Xamarin.Forms;

public class AutoScrollBehavior : BehaviorBase<ListView>
{
    /// <summary>
    /// Kept apart from the ListView's own ItemsSource: ScrollToLast reads this collection, while
    /// the visibility handlers count the ListView's items.
    /// </summary>
    public static BindableProperty ItemsSourceProperty = BindableProperty.Create(
        nameof(ItemsSource), typeof(ICollection), typeof(AutoScrollBehavior), null, BindingMode.OneWay,
        propertyChanged: OnItemsSourcePropertyChanged);

    public static BindableProperty IsEnabledProperty = BindableProperty.Create(
        nameof(IsEnabled), typeof(bool), typeof(AutoScrollBehavior), true, BindingMode.OneWay);

    private static BindableProperty SmartAutoScrollProperty = BindableProperty.Create(
        nameof(SmartAutoScroll), typeof(bool), typeof(AutoScrollBehavior), true, BindingMode.OneWay);

    private ListView _listView;
    private Debouncer _debouncer;

    public ICollection ItemsSource
    {
        get => (ICollection)GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    public bool IsEnabled
    {
        get => (bool)GetValue(IsEnabledProperty);
        set => SetValue(IsEnabledProperty, value);
    }

    public bool SmartAutoScroll
    {
        get => (bool)GetValue(SmartAutoScrollProperty);
        set => SetValue(SmartAutoScrollProperty, value);
    }

    private static void OnItemsSourcePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        (bindable as AutoScrollBehavior)?.OnItemsSourceChanged(oldvalue);
    }

    protected override void OnAttachedTo(ListView bindable)
    {
        _listView = bindable;

        base.OnAttachedTo(bindable);

        _listView.ItemAppearing += OnItemAppearing;
        _listView.ItemDisappearing += OnItemDisappearing;

        // Until this runs the debouncer is null, so collection events raised before attachment are
        // skipped by the null-conditional calls; the Trigger below covers items already present.
        _debouncer = new Debouncer(false, ScrollToLast, 15, 1000);
        _debouncer.Trigger();
    }

    private void OnItemAppearing(object sender, ItemVisibilityEventArgs e)
    {
        // The last row has index Count - 1: with 10 items, index 9 appearing turns auto-scroll
        // back on. The cast assumes the ListView's ItemsSource is an IList.
        if (SmartAutoScroll && e.ItemIndex == ((IList)_listView.ItemsSource).Count - 1)
            IsEnabled = true;
    }

    private void OnItemDisappearing(object sender, ItemVisibilityEventArgs e)
    {
        if (SmartAutoScroll && e.ItemIndex == ((IList)_listView.ItemsSource).Count - 1)
            IsEnabled = false;
    }

    private void OnItemsSourceChanged(object oldvalue)
    {
        // Unhooks the old collection and cancels any scroll pending for it before the new
        // collection is hooked and a scroll is triggered.
        if (oldvalue is INotifyCollectionChanged oldCollection)
        {
            oldCollection.CollectionChanged -= OnItemsSourceCollectionChanged;
            _debouncer?.Cancel();
        }

        if (ItemsSource is INotifyCollectionChanged newCollection)
        {
            newCollection.CollectionChanged += OnItemsSourceCollectionChanged;
            _debouncer?.Trigger();
        }
    }

    private void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        _debouncer?.Trigger();
    }

    private void ScrollToLast()
    {
        // The empty check keeps items[Count - 1] from reading index -1.
        if (!IsEnabled || _listView == null || ItemsSource == null || ItemsSource.Count == 0)
            return;

        var items = (IList)ItemsSource;
        _listView.ScrollTo(items[items.Count - 1], ScrollToPosition.End, true);
    }

    protected override void OnDetachingFrom(BindableObject bindable)
    {
        base.OnDetachingFrom(bindable);

        if (_listView != null)
        {
            _listView.ItemAppearing -= OnItemAppearing;
            _listView.ItemDisappearing -= OnItemDisappearing;
        }

        // Cancelled, then disposed and nulled, so later collection events reach only
        // null-conditional calls that do nothing.
        _debouncer?.Cancel();
        _debouncer?.Dispose();
        _debouncer = null;
    }
}
