/*
 * Sizes a ListView to fit its rows by setting HeightRequest to RowHeight times the item count
 * whenever its ItemsSource is replaced.
 */
namespace Lantedor.Mobile.UI.Core.Behaviors
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using Lantedor.Mobile.Core.Mvvm;
    using Xamarin.Forms;

    public class ListViewAutoSizeBehavior : BehaviorBase<ListView>
    {
        protected override void OnAttachedTo(ListView bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.PropertyChanged += OnListViewPropertyChanged;
        }

        private void OnListViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(nameof(ListView.ItemsSource)))
            {
                // Example: RowHeight 40 with 5 items gives 200. Only IList sources are measured,
                // and items added later to the same collection do not resize the list.
                if (this.AssociatedObject.ItemsSource is IList itemsSource)
                    this.AssociatedObject.HeightRequest = this.AssociatedObject.RowHeight * itemsSource.Count;
            }
        }
    }
}
