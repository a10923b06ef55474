/*
 * Customizes how the cluster manager draws markers. Each single item gets its marker options from
 * ExtendedMapRenderer.FillMarkerOptions, and its created marker is stored in the renderer's
 * Markers, keyed by the item's view. A group is drawn as a cluster only when its size reaches
 * MinClusterSize. Every cluster uses the same grey color.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.Gms.Maps.Utils.Clustering;
using Android.Gms.Maps.Utils.Clustering.View;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Lantedor.Mobile.Core;
using Xamarin.Forms;
using Math = System.Math;

namespace Lantedor.SecurityCenterMobile.Android.Renderers.Maps
{
    sealed class MapClusterRenderer : DefaultClusterRenderer
    {
        private readonly ExtendedMapRenderer _renderer;
        public int MaxZoomLevelToCluster { get; set; }

        protected override int GetColor(int clusterSize)
        {
            // The hex value is read as ARGB with alpha CC. It exceeds int.MaxValue, so the
            // unchecked cast keeps the same bits as a negative int. The color is the same for
            // every cluster size.
            return (int)Convert.ToInt64("CC828282", 16);
        }

        public MapClusterRenderer(ExtendedMapRenderer renderer, int minClusterSize) : base(renderer.Context, renderer.Map, renderer.ClusterManager)
        {
            _renderer = renderer;
            // Values below 2 are raised to 2. For example, 1 becomes 2.
            MinClusterSize = Math.Max(minClusterSize, 2);
        }

        /// <summary>
        /// The marker options are filled before this returns, because the marker is created right after;
        /// the base call runs only after the marker options are filled; on
        /// failure it is skipped and the error is traced.
        /// </summary>
        protected override void OnBeforeClusterItemRendered(Java.Lang.Object p0, MarkerOptions markerOptions)
        {
            try
            {
                if (p0 is ClusterItem clusterItem)
                {
                    // Blocks until FillMarkerOptions finishes on the thread pool. Any exception it
                    // throws surfaces through GetResult.
                    Task.Run(() => _renderer.FillMarkerOptions(clusterItem.View, markerOptions)).GetAwaiter().GetResult();
                }

                base.OnBeforeClusterItemRendered(p0, markerOptions);
            }
            catch (Exception ex)
            {
                Application.Current.Trace("An error has occurred", ex, this, nameof(OnBeforeClusterItemRendered));
            }
        }

        protected override void OnClusterItemRendered(Java.Lang.Object p0, Marker marker)
        {
            if (p0 is ClusterItem clusterItem)
            {
                // Adds the marker, or replaces the existing entry, so each view keeps only its
                // latest marker.
                var added = _renderer.Markers.TryAdd(clusterItem.View, marker);

                if (!added)
                {
                    _renderer.Markers[clusterItem.View] = marker;
                }
            }

            base.OnClusterItemRendered(p0, marker);
        }

        protected override void OnClusterRendered(ICluster p0, Marker marker)
        {
            base.OnClusterRendered(p0, marker);
        }

        protected override void OnBeforeClusterRendered(ICluster p0, MarkerOptions markerOptions)
        {
            base.OnBeforeClusterRendered(p0, markerOptions);
        }

        protected override bool ShouldRenderAsCluster(ICluster cluster)
        {
            // For example, with MinClusterSize 3, a group of 2 items is drawn as 2 separate
            // markers.
            return cluster.Size >= MinClusterSize;
        }
    }
}
