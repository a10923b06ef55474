/*
 * Shows a Google Street View panorama for an ExtendedStreetView and moves it whenever the
 * element's Location changes. OnElementChanged creates the native view, which requests its
 * panorama asynchronously. OnStreetViewPanoramaReady then stores the panorama, enables gestures
 * and jumps to the current location. Later LocationChanged events reposition it. The static Bundle
 * must be set before the view is created to pass saved state to OnCreate. The file also holds a
 * text-cell renderer that collapses cells whose text is empty.
 */
using System;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Text.Format;
using Lantedor.Mobile.Windows.Controls.Extended;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Lantedor.SecurityCenterMobile.Android.Renderers
{
    internal sealed class ExtendedStreetViewRenderer : ViewRenderer<ExtendedStreetView, StreetViewPanoramaView>, IOnStreetViewPanoramaReadyCallback
    {
        /// <summary>
        /// Stays null until the ready callback runs. Until then, UpdatePosition has no effect.
        /// </summary>
        private StreetViewPanorama? _panorama;

        /// <summary>
        /// Can be set from outside but only read here, where it is passed to the native view's
        /// OnCreate.
        /// </summary>
        internal static Bundle? Bundle { private get; set; }

        public ExtendedStreetViewRenderer(Context context) : base(context)
        {
        }
        
        public void OnStreetViewPanoramaReady(StreetViewPanorama panorama)
        {
            _panorama = panorama;
            panorama.UserNavigationEnabled = true;
            panorama.StreetNamesEnabled = true;
            panorama.PanningGesturesEnabled = true;
            panorama.ZoomGesturesEnabled = true;

            // Applies any location that was set before the panorama became available.
            UpdatePosition();
        }

        protected override StreetViewPanoramaView CreateNativeControl()
        {
            var view = new StreetViewPanoramaView(Context);
            // This renderer is the callback, so OnStreetViewPanoramaReady runs once the panorama
            // is ready.
            view.GetStreetViewPanoramaAsync(this);
            return view;
        }

        /// <summary>
        /// Returns null when there is no element or the element has no Location.
        /// </summary>
        private LatLng? GetDesiredPosition()
        {
            LatLng? position = null;
            var holder = Element?.Location;
            if (holder != null)
            {
                position = new LatLng(holder.Latitude, holder.Longitude);
            }
            return position;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ExtendedStreetView> e)
        {
            base.OnElementChanged(e);

            // Unsubscribes from the old element so its location changes no longer move this
            // panorama.
            if (e.OldElement != null)
            {
                e.OldElement.LocationChanged -= OnLocationChanged;
            }

            if (e.NewElement != null)
            {
                // The native view is created only once and is taken through OnCreate and then
                // OnResume before it is attached. Dispose later calls the matching OnPause and
                // OnDestroy.
                if (Control == null)
                {
                    var nativeMap = CreateNativeControl();
                    nativeMap.OnCreate(Bundle);
                    nativeMap.OnResume();
                    SetNativeControl(nativeMap);
                }

                if (e.NewElement != null)
                {
                    e.NewElement.LocationChanged += OnLocationChanged;
                }
            }
        }

        private void UpdatePosition()
        {
            var position = GetDesiredPosition();
            if (position != null)
            {
                _panorama?.SetPosition(position);
            }
        }

        private void OnLocationChanged(object? sender, EventArgs e)
        {
            UpdatePosition();
        }

        protected override void Dispose(bool disposing)
        {
            // Mirrors the OnCreate/OnResume calls made when the native view was created.
            if (disposing && Control != null)
            {
                Control.OnPause();
                Control.OnDestroy();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Renderer that collapses any TextCell whose Text is null or empty. It hides the view, removes
    /// all its children, and zeroes its minimum height and padding so the row takes no space.
    /// </summary>
    public class ExtendedTextCellRenderer : TextCellRenderer
    {
        protected override global::Android.Views.View GetCellCore(Cell item, global::Android.Views.View convertView, global::Android.Views.ViewGroup parent, Context context)
        {
            var cell = (base.GetCellCore(item, convertView, parent, context) as global::Android.Views.ViewGroup)!;
            if (string.IsNullOrEmpty((item as TextCell)!.Text))
            {
                cell.Visibility = global::Android.Views.ViewStates.Gone;
                // Always removes index 0 until no children remain, which avoids the index shifting
                // during removal.
                while (cell.ChildCount > 0)
                {
                    cell.RemoveViewAt(0);
                }
                cell.SetMinimumHeight(0);
                cell.SetPadding(0, 0, 0, 0);
            }
            return cell;
        }
    }
}
