/*
 * Android cell renderer for ExtendedViewCell that maps IsVisible to Visible or Gone and
 * BackgroundColor to the native view's background. Both are applied when the native view is built
 * and again when those properties change. The most recently built view is kept in _view, and the
 * change handler applies updates to it.
 */
using System;
using Android.Content;
using Android.Views;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms.Platform.Android;

namespace Lantedor.Mobile.UI.Renderers
{
    public class ExtendedViewCellRenderer : ViewCellRenderer
    {
        /// <summary>
        /// Holds only the latest view returned by GetCellCore, so property changes reach that view
        /// alone.
        /// </summary>
        private View _view;

        protected override View GetCellCore(Xamarin.Forms.Cell item, View convertView, ViewGroup parent, Context context)
        {
            var view = base.GetCellCore(item, convertView, parent, context);

            if (item is ExtendedViewCell cell)
            {
                // Gone rather than Invisible, so a hidden cell takes no space in the list.
                view.Visibility = cell.IsVisible ? ViewStates.Visible : ViewStates.Gone;
                view.SetBackgroundColor(cell.BackgroundColor.ToAndroid());
            }

            _view = view;

            return view;
        }

        protected override void OnCellPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnCellPropertyChanged(sender, e);

            if (sender is ExtendedViewCell cell && _view != null)
            {
                // Only IsVisible and BackgroundColor are handled here. Other property names fall
                // through with no change.
                if (e.PropertyName.Equals(nameof(ExtendedViewCell.IsVisible)))
                {
                    _view.Visibility = cell.IsVisible ? ViewStates.Visible : ViewStates.Gone;
                }
                else if (e.PropertyName.Equals(nameof(ExtendedViewCell.BackgroundColor)))
                {
                    _view.SetBackgroundColor(cell.BackgroundColor.ToAndroid());
                }
            }
        }
    }
}
