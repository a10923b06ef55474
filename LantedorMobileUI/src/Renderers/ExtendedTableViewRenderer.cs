/*
 * Android renderer for ExtendedTableView that supplies its own model renderer to restyle header
 * rows and separators. Rows whose cell is exactly TextCell are treated as headers: they are not
 * selectable, their label gets HeaderTextColor and extra padding, blank titles are collapsed, and
 * their separator view is cleared. For ExtendedViewCell rows, the separator is painted with
 * HeaderDividerColor or made transparent, depending on ShowSeparator. Each time the base asks for
 * a model renderer, the outer renderer disposes the previous one, and it turns off the list's own
 * visible dividers.
 */
using Android.Content;
using Xamarin.Forms;
using Android.Widget;
using Xamarin.Forms.Platform.Android;
using Android.Graphics.Drawables;
using Android.Views;
using Lantedor.Mobile.UI.Core.Components;
using ListView = Android.Widget.ListView;
using View = Android.Views.View;

namespace Lantedor.Mobile.UI.Renderers
{
    internal sealed class ExtendedTableViewRenderer : TableViewRenderer
    {
        private class CustomHeaderTableViewModelRenderer : TableViewModelRenderer
        {
            /// <summary>
            /// Null when the TableView is not an ExtendedTableView, in which case GetView returns
            /// null for every row.
            /// </summary>
            private ExtendedTableView _tableView;

            public CustomHeaderTableViewModelRenderer(Context context, ListView listView, TableView view) : base(context, listView, view)
            {
                _tableView = view as ExtendedTableView;
            }

            public override bool IsEnabled(int position)
            {
                var cell = GetCellForPosition(position);
                // Uses an exact type match, so subclasses of TextCell stay enabled if the cell
                // allows it. A null cell yields false.
                return cell?.GetType() != typeof(TextCell) && cell?.IsEnabled == true;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View view = base.GetView(position, convertView, parent);
                if (_tableView == null)
                {
                    return null;
                }

                Cell cell = GetCellForPosition(position);

                if (cell.GetType() == typeof(TextCell))
                {
                    if (view is LinearLayout linear)
                    {
                        // Walks a fixed view tree: the row's first child, that child's second
                        // child, then its first child. Any step that does not find the expected
                        // layout gives null and leaves the label unstyled.
                        TextView textLabel = ((linear.GetChildAt(0) as LinearLayout)?.GetChildAt(1) as LinearLayout)?.GetChildAt(0) as TextView;
                        // The row's second child is treated as its separator line.
                        View viewLine = linear.GetChildAt(1);
                        if (textLabel != null)
                        {
                            if (string.IsNullOrWhiteSpace(textLabel.Text))
                            {
                                // A bottom padding of -60 offsets the 60-pixel top padding applied
                                // to the label below, so a header with blank text adds little
                                // height.
                                view.SetPadding(view.PaddingLeft, 0, view.PaddingRight, -60);
                            }

                            textLabel.SetTextColor(_tableView.HeaderTextColor.ToAndroid());
                            textLabel.SetPadding(textLabel.PaddingLeft, 60, textLabel.PaddingRight, 12);
                        }

                        if (viewLine == null) return view;
                        viewLine.SetBackgroundColor(Color.Transparent.ToAndroid());
                    }
                }
                else
                {
                    if (view is LinearLayout linear && cell is ExtendedViewCell extendedViewCell)
                    {
                        // The second child of the row again serves as the separator.
                        linear.GetChildAt(1)?.SetBackgroundColor(extendedViewCell.ShowSeparator
                            ? _tableView.HeaderDividerColor.ToAndroid()
                            : Color.Transparent.ToAndroid());
                    }
                }

                return view;
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    _tableView = null;
                }
                base.Dispose(disposing);
            }
        }

        private TableViewModelRenderer _tableViewModelRenderer;

        public ExtendedTableViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<TableView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement == null)
                return;

            RefreshColors();
        }

        protected override TableViewModelRenderer GetModelRenderer(ListView listView, TableView view)
        {
            // Each request creates a new model renderer, and the previous one is disposed first so
            // only one is held.
            if (_tableViewModelRenderer != null)
                _tableViewModelRenderer?.Dispose();

            _tableViewModelRenderer = new CustomHeaderTableViewModelRenderer(Context, listView, view);
            return _tableViewModelRenderer;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _tableViewModelRenderer?.Dispose();
                _tableViewModelRenderer = null;
            }

            base.Dispose(disposing);
        }

        private void RefreshColors()
        {
            if (Control != null)
            {
                Control.Divider = new ColorDrawable(Color.Transparent.ToAndroid());
                // A transparent 1-pixel divider keeps row spacing, while the visible lines come
                // from each row's own separator view.
                Control.DividerHeight = 1;
                Control.SetFooterDividersEnabled(false);
            }
        }
    }
}
