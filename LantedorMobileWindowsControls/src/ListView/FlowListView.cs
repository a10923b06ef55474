/*
 * Turns a flat or grouped item source into rows of a fixed number of items and hands those rows to
 * the base ListView as its ItemsSource, so the list itself only ever sees rows. BuildRows
 * recomputes every row from scratch whenever FlowItemsSource is replaced, its collection raises
 * CollectionChanged, FlowColumnCount changes or IsGroupingEnabled changes. Each row is shown by a
 * FlowRowCell, which reads the column count, column template and tap command from the owning list
 * when bound and lays the row's items out in equal-width grid columns.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.ListView
{
    /// <summary>
    /// A list that lays its items out in rows of FlowColumnCount columns, each item shown through
    /// FlowColumnTemplate. With grouping on, each group of FlowItemsSource gives its own rows and its
    /// header shows the value FlowGroupDisplayBinding reads from the group.
    /// </summary>
    public class FlowListView : Xamarin.Forms.ListView
    {
        public static readonly BindableProperty FlowColumnCountProperty =
            BindableProperty.Create(nameof(FlowColumnCount), typeof(int?), typeof(FlowListView), 1, propertyChanged: OnFlowChanged);

        public static readonly BindableProperty FlowColumnTemplateProperty =
            BindableProperty.Create(nameof(FlowColumnTemplate), typeof(DataTemplate), typeof(FlowListView));

        public static readonly BindableProperty FlowItemsSourceProperty =
            BindableProperty.Create(nameof(FlowItemsSource), typeof(IEnumerable), typeof(FlowListView), propertyChanged: OnFlowItemsSourceChanged);

        public static readonly BindableProperty FlowItemTappedCommandProperty =
            BindableProperty.Create(nameof(FlowItemTappedCommand), typeof(ICommand), typeof(FlowListView));

        public FlowListView()
        {
            // Every row uses a FlowRowCell holding this list, because the cell reads the flow
            // properties from it each time a row is bound.
            ItemTemplate = new DataTemplate(() => new FlowRowCell(this));
        }

        public int? FlowColumnCount
        {
            get => (int?)GetValue(FlowColumnCountProperty);
            set => SetValue(FlowColumnCountProperty, value);
        }

        public DataTemplate FlowColumnTemplate
        {
            get => (DataTemplate)GetValue(FlowColumnTemplateProperty);
            set => SetValue(FlowColumnTemplateProperty, value);
        }

        public IEnumerable FlowItemsSource
        {
            get => (IEnumerable)GetValue(FlowItemsSourceProperty);
            set => SetValue(FlowItemsSourceProperty, value);
        }

        public ICommand FlowItemTappedCommand
        {
            get => (ICommand)GetValue(FlowItemTappedCommandProperty);
            set => SetValue(FlowItemTappedCommandProperty, value);
        }

        /// <summary>
        /// The group's value shown in its header (a Binding whose Path names a property of the group).
        /// </summary>
        public BindingBase FlowGroupDisplayBinding { get; set; }

        private static void OnFlowItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var list = (FlowListView)bindable;
            // Detaching from the replaced collection keeps its later changes from rebuilding this
            // list's rows.
            if (oldValue is INotifyCollectionChanged oldCollection)
            {
                oldCollection.CollectionChanged -= list.OnFlowItemsChanged;
            }
            if (newValue is INotifyCollectionChanged newCollection)
            {
                newCollection.CollectionChanged += list.OnFlowItemsChanged;
            }
            list.BuildRows();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Grouping decides whether ItemsSource holds FlowGroupRows or plain rows, so a toggle
            // needs a rebuild.
            if (propertyName == IsGroupingEnabledProperty.PropertyName)
            {
                BuildRows();
            }
        }

        private static void OnFlowChanged(BindableObject bindable, object oldValue, object newValue) => ((FlowListView)bindable).BuildRows();

        private void OnFlowItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => BuildRows();

        private void BuildRows()
        {
            if (FlowItemsSource == null)
            {
                ItemsSource = null;
                return;
            }

            // With grouping, each element of FlowItemsSource is a group. Its rows come from
            // enumerating it, a group that is not IEnumerable gets no rows, and its header comes
            // from ReadGroupDisplay.
            ItemsSource = IsGroupingEnabled
                ? FlowItemsSource.Cast<object>().Select(group => new FlowGroupRows(ReadGroupDisplay(group), ToRows(group as IEnumerable))).ToList()
                : (IEnumerable)ToRows(FlowItemsSource);
        }

        private List<IList<object>> ToRows(IEnumerable items)
        {
            // A null, zero or negative FlowColumnCount counts as one column. A new row starts
            // whenever the last one is full. Example with 2 columns and items a to e: the rows are
            // [a, b], [c, d], [e]. A null source gives no rows.
            int columns = System.Math.Max(1, FlowColumnCount ?? 1);
            var rows = new List<IList<object>>();
            foreach (object item in items?.Cast<object>() ?? Enumerable.Empty<object>())
            {
                if (rows.Count == 0 || rows[rows.Count - 1].Count == columns)
                {
                    rows.Add(new List<object>());
                }
                rows[rows.Count - 1].Add(item);
            }
            return rows;
        }

        private object ReadGroupDisplay(object group)
        {
            // Only a Binding's Path is read, as one property name on the group's runtime type. No
            // path, or ".", shows the group itself, and a property that is not found gives a null
            // header.
            string path = (FlowGroupDisplayBinding as Binding)?.Path;
            if (string.IsNullOrEmpty(path) || path == ".")
            {
                return group;
            }
            return group?.GetType().GetProperty(path)?.GetValue(group);
        }

        /// <summary>
        /// The rows of one group, with the value its header shows.
        /// </summary>
        public sealed class FlowGroupRows : ObservableCollection<IList<object>>
        {
            public FlowGroupRows(object header, IEnumerable<IList<object>> rows)
                : base(rows)
            {
                Header = header;
            }

            public object Header { get; }
        }

        /// <summary>
        /// One row: a column for each item, built from FlowColumnTemplate; a tap on an item runs
        /// FlowItemTappedCommand with it.
        /// </summary>
        private sealed class FlowRowCell : ViewCell
        {
            private readonly FlowListView _list;

            public FlowRowCell(FlowListView list)
            {
                _list = list;
            }

            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();

                // The grid is rebuilt on every binding context change, so a recycled cell shows
                // its new row. Columns share the width equally, and a short last row leaves its
                // right-hand columns empty.
                int columns = System.Math.Max(1, _list.FlowColumnCount ?? 1);
                var grid = new Grid { ColumnSpacing = 0 };
                for (int i = 0; i < columns; i++)
                {
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                }

                var items = BindingContext as IList<object> ?? new List<object>();
                for (int i = 0; i < items.Count; i++)
                {
                    object item = items[i];
                    // A template whose content is not a View leaves this item's column empty. The
                    // item still keeps column i, so later items do not shift left.
                    if (!(_list.FlowColumnTemplate?.CreateContent() is View view))
                    {
                        continue;
                    }
                    view.BindingContext = item;
                    var tap = new TapGestureRecognizer();
                    // The handler closes over this iteration's item. The == true comparison also
                    // skips the tap when no command is set.
                    tap.Tapped += (sender, args) =>
                    {
                        if (_list.FlowItemTappedCommand?.CanExecute(item) == true)
                        {
                            _list.FlowItemTappedCommand.Execute(item);
                        }
                    };
                    view.GestureRecognizers.Add(tap);
                    grid.Children.Add(view, i, 0);
                }

                View = grid;
            }
        }
    }
}
