/*
 * Turns each element of a bindable ItemsSource into a View produced from ItemTemplate, and hosts
 * those views in the layout that a subclass builds in CreateLayout. _itemViews pairs each source
 * item with its view in the same order as the layout's children. Collection-change indices are
 * applied to both lists together. Setting ItemsSource moves the change subscription to the new
 * source when it is observable, then rebuilds every view through ResetList. After that, Add,
 * Remove, Replace and Move events patch views in place, while Reset rebuilds everything.
 * ItemTapped attaches a tap recognizer to each view, passing the view's item as the command
 * parameter.
 */
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.UI.Core.Components;
using Prism.Navigation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Controls
{
    public abstract class ItemsControlViewBase : ExtendedContentView, Lantedor.Mobile.Core.Mvvm.IDestructible, Prism.Navigation.IDestructible
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(IEnumerable), typeof(ItemsControlViewBase), default(IEnumerable), BindingMode.TwoWay, propertyChanged: OnPropertyItemsSourceChanged);
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create("ItemTemplate", typeof(DataTemplate), typeof(ItemsControlViewBase), default(DataTemplate), BindingMode.TwoWay, propertyChanged: OnPropertyItemTemplateChanged);
        public static readonly BindableProperty ItemTappedProperty = BindableProperty.Create("ItemTapped", typeof(ICommand), typeof(ItemsControlViewBase), default(ICommand), BindingMode.TwoWay, propertyChanged: OnPropertyItemTappedChanged);

        /// <summary>
        /// Entry i is meant to match layout child i. InsertItems and RemoveItems rely on that to
        /// apply the same index to both lists.
        /// </summary>
        protected readonly List<KeyValuePair<object, View>> _itemViews = new List<KeyValuePair<object, View>>();
        /// <summary>
        /// Holds the source that was subscribed to, so the handler can be detached from that same
        /// instance after ItemsSource has been replaced.
        /// </summary>
        private INotifyCollectionChanged _observableItemsSource;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public ICommand ItemTapped
        {
            get => (ICommand)GetValue(ItemTappedProperty);
            set => SetValue(ItemTappedProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        /// <summary>
        /// Returns null while Content is not a layout, for example before the first ResetList that
        /// has both a source and a template.
        /// </summary>
        public IList<View> Items => (Content as Layout<View>)?.Children;

        /// <summary>
        /// ConstructView stamps these alignments onto each new item view. Subclasses have to set
        /// them before views are built for the values to apply.
        /// </summary>
        protected LayoutOptions ItemsHorizontalOptions { get; set; }
        protected LayoutOptions ItemsVerticalOptions { get; set; }

        public bool IsDestroyed { get; private set; }

        /// <summary>
        /// When true, ResetList returns immediately. Incremental collection-change events still
        /// insert and remove views.
        /// </summary>
        public bool PreventRefresh { get; set; }

        /// <summary>
        /// Forces the next ResetList to build a new layout even if one exists. ResetList clears the
        /// flag once it has done so.
        /// </summary>
        public bool RecreateLayout { get; set; }

        protected ItemsControlViewBase()
        {
            ItemsHorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
            ItemsVerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
        }

        public event EventHandler ItemViewsChanged;

        /// <summary>
        /// A DataTemplateSelector is resolved for each item, with a null container passed in. The
        /// method returns null when no template results, and callers skip that item.
        /// </summary>
        protected virtual View ConstructView(object viewModel)
        {
            DataTemplate itemTemplate = ItemTemplate;

            if (ItemTemplate is DataTemplateSelector selector)
            {
                itemTemplate = selector.SelectTemplate(viewModel, null);
            }

            if (itemTemplate != null)
            {
                object viewObject;
                try
                {
                    viewObject = itemTemplate.CreateContent();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    throw;
                }
                
                // A template may produce either a View or a ViewCell. For a cell, its inner View
                // is what gets hosted.
                if (!(viewObject is View) && !(viewObject is ViewCell))
                {
                    throw new Exception("Invalid visual object content");
                }

                var view = viewObject is View viewRaw ? viewRaw : ((ViewCell)viewObject).View;

                // The binding context has to be set before AddTapGesture runs, because the
                // recognizer's CommandParameter is read from it.
                view.BindingContext = viewModel;
                view.HorizontalOptions = ItemsHorizontalOptions;
                view.VerticalOptions = ItemsVerticalOptions;

                return view;
            }

            return null;
        }

        protected abstract Layout<View> CreateLayout();

        /// <summary>
        /// Views are inserted at consecutive positions starting at index. For example, items [a, b]
        /// at index 2 land at positions 2 and 3. An item with no view does not advance the index.
        /// Nothing happens while Content is not a layout.
        /// </summary>
        protected virtual void InsertItems(IList items, int index)
        {
            if (Content is Layout<View> layout)
            {
                foreach (var item in items)
                {
                    View view = ConstructView(item);

                    if (view == null)
                        continue;

                    AddTapGesture(view);
                    layout.Children.Insert(index, view);
                    _itemViews.Insert(index, new KeyValuePair<object, View>(item, view));
                    index++;
                }

                // The event fires whenever any views exist, not only when this call added one.
                if (_itemViews.Any())
                    ItemViewsChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Existing views are moved into a fresh layout rather than rebuilt, so their bindings and
        /// tap recognizers are kept. Minimum size requests are carried over to the new layout.
        /// </summary>
        protected virtual void RearrangeLayout()
        {
            var layout = CreateLayout();
            layout.MinimumHeightRequest = MinimumHeightRequest;
            layout.MinimumWidthRequest = MinimumWidthRequest;

            foreach (var view in _itemViews.Select(x => x.Value))
            {
                layout.Children.Add(view);
            }

            Content = layout;
        }

        /// <summary>
        /// Each removal shifts later entries down, so every item removes the entry at the same
        /// index. For example, two items starting at 3 remove entry 3 twice. An index past the end
        /// removes nothing.
        /// </summary>
        protected virtual void RemoveItems(IList items, int index)
        {
            if (Content is Layout<View> layout)
            {
                foreach (var item in items)
                {
                    if (_itemViews.Count > index && _itemViews[index].Value is View view)
                    { 
                        // The binding context is cleared before the view is detached, so the
                        // discarded view stops binding to its item.
                        view.BindingContext = null;
                        layout.Children.Remove(view);
                        _itemViews.RemoveAt(index);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds every item view from the current ItemsSource. It clears the views unless
        /// PreventRefresh is on, and rebuilds only when both a source and a template are set.
        /// </summary>
        protected virtual void ResetList()
        {
            if (PreventRefresh)
                return;

            bool initLayout = false;

            var layout = Content as Layout<View>;
            
            // Old views are unbound from their items before the layout and the list are cleared.
            foreach (View view in _itemViews.Select(x => x.Value))
            {
                view.BindingContext = null;
            }
            layout?.Children?.Clear();
            _itemViews.Clear();

            if (ItemsSource == null || ItemTemplate == null)
                return;

            // The existing layout is reused unless there is none or a rebuild was requested.
            if (layout == null || RecreateLayout)
            {
                layout = CreateLayout();
                layout.MinimumHeightRequest = MinimumHeightRequest;
                layout.MinimumWidthRequest = MinimumWidthRequest;

                RecreateLayout = false;

                initLayout = true;
            }

            // Snapshots the source before building views. OfType<object> skips null elements.
            var objects = new List<object>(ItemsSource.OfType<object>());
            foreach (var item in objects)
            {
                View view = ConstructView(item);

                if (view == null)
                    continue;

                AddTapGesture(view);
                layout.Children.Add(view);
                _itemViews.Add(new KeyValuePair<object, View>(item, view));
            }

            if (_itemViews.Any())
                ItemViewsChanged?.Invoke(this, EventArgs.Empty);

            // A newly created layout becomes Content only after it is filled, so it appears
            // already populated.
            if (initLayout)
                Content = layout;
        }

        private void AddTapGesture(View view)
        {
            // Adds nothing if the view already has a recognizer for this command, which prevents
            // duplicates. The parameter is the view's item, taken from its binding context.
            if (ItemTapped is ICommand tappedAction && !view.GestureRecognizers.Any(i => i is TapGestureRecognizer tgr && tgr.Command == tappedAction))
            {
                view.GestureRecognizers.Add(new TapGestureRecognizer { Command = tappedAction, CommandParameter = view.BindingContext });
            }
        }

        private void SubscribeObservableItemsSource()
        {
            if (_observableItemsSource != null)
            {
                _observableItemsSource.CollectionChanged += OnItemsSourceCollectionChanged;
            }
        }

        private void UnsubscribeObservableItemsSource()
        {
            if (_observableItemsSource != null)
            {
                _observableItemsSource.CollectionChanged -= OnItemsSourceCollectionChanged;
            }
        }

        private static void OnPropertyItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as ItemsControlViewBase;

            if (control != null)
            {
                control.OnItemsSourceChanged();
            }
        }

        /// <summary>
        /// Removes from every hosted view the recognizers bound to the previous command. If there
        /// is no layout, Items is null and nothing is touched.
        /// </summary>
        private static void OnPropertyItemTappedChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = bindable as ItemsControlViewBase;

            if (control == null)
                return;

            if (oldvalue is ICommand oldAction && control.Items != null)
            {
                foreach (var item in control.Items)
                {
                    foreach (var old in item.GestureRecognizers.OfType<TapGestureRecognizer>().Where(t => t.Command == oldAction).ToList())
                        item.GestureRecognizers.Remove(old);
                }
            }

            // Adds one tap recognizer per view already present, skipping views that have one for
            // the same command. Views created later get one when they are built.
            if (newvalue is ICommand tappedAction && control.Items != null)
            {
                foreach (var item in control.Items)
                {
                    var gesture = item.GestureRecognizers.FirstOrDefault(i => i is TapGestureRecognizer tgr && tgr.Command == tappedAction);

                    if (gesture == null)
                    {
                        item.GestureRecognizers.Add(
                            new TapGestureRecognizer()
                            {
                                Command = tappedAction,
                                CommandParameter = item.BindingContext
                            });
                    }
                }
            }
        }

        private static void OnPropertyItemTemplateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as ItemsControlViewBase;

            if (control != null)
            {
                control.ResetList();
            }
        }

        protected static void OnPropertyLayoutChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as ItemsControlViewBase;

            if (control != null)
            {
                control.OnLayoutChanged();
            }
        }

        /// <summary>
        /// The order is unsubscribe from the old source, take the new one, rebuild, then subscribe.
        /// A source that does not raise change events leaves the field null, so only this full
        /// rebuild applies.
        /// </summary>
        private void OnItemsSourceChanged()
        {
            UnsubscribeObservableItemsSource();
            _observableItemsSource = ItemsSource as INotifyCollectionChanged;
            ResetList();
            SubscribeObservableItemsSource();
        }

        /// <summary>
        /// Move and Replace are handled as a removal at the old index followed by an insertion at
        /// the new one. For example, moving an item from 0 to 2 removes entry 0 and then inserts at
        /// 2.
        /// </summary>
        private void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Move:
                case NotifyCollectionChangedAction.Replace:
                    if (e.OldItems?.Count > 0)
                    {
                        RemoveItems(e.OldItems, e.OldStartingIndex);
                    }

                    if (e.NewItems?.Count > 0)
                    {
                        InsertItems(e.NewItems, e.NewStartingIndex);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems?.Count > 0)
                    {
                        RemoveItems(e.OldItems, e.OldStartingIndex);
                    }
                    break;
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems?.Count > 0)
                    {
                        InsertItems(e.NewItems, e.NewStartingIndex);
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    ResetList();
                    break;
            }
        }

        protected void OnLayoutChanged()
        {
            RearrangeLayout();
        }

        /// <summary>
        /// The finalizer calls Destroy.
        /// </summary>
        ~ItemsControlViewBase()
        {
            Destroy();
        }

        /// <summary>
        /// IsDestroyed is set even if unsubscribing throws. The list of pairs is cleared, but the
        /// views stay in the layout.
        /// </summary>
        public void Destroy()
        {
            try
            {
                UnsubscribeObservableItemsSource();
                _observableItemsSource = null;
                _itemViews?.Clear();
            }
            finally
            {
                IsDestroyed = true;
            }
        }
    }
}
