/*
 * Extends the Google Maps utility ClusterManager so re-clustering is debounced. The wait grows
 * with the number of markers the renderer holds. A MarkerClicked event is raised on each marker
 * tap. Clustering always runs on the main thread through OnPerformClustering. ClusterItem places
 * an IMapObjectView at its map object's latitude and longitude.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Gms.Maps.Utils.Clustering;
using Android.Gms.Maps.Utils.Clustering.Algorithm;
using Android.Runtime;
using Lantedor.Mobile.Core;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace.Components.Maps;
using Xamarin.Forms;

using Object = Java.Lang.Object;

namespace Lantedor.SecurityCenterMobile.Android.Renderers.Maps
{
    sealed class MapClusterManager : ClusterManager
    {
        /// <summary>
        /// Lists the items currently held by the clustering algorithm as ClusterItem instances.
        /// </summary>
        public IEnumerable<ClusterItem> ClusterItems => Algorithm.Items.Cast<ClusterItem>();

        public event EventHandler<Marker?>? MarkerClicked;

        /// <summary>
        /// Current debounce wait in milliseconds. It starts at 500 and only increases.
        /// </summary>
        private int _clusterDebounceTimeout = DefaultDebounceTimeout;
        private Debouncer? _debouncer;
        private const int DefaultDebounceTimeout = 500;
        private const int IncrementDebounceThreshold = 2500;
        private readonly ExtendedMapRenderer _renderer;

        public MapClusterManager(ExtendedMapRenderer renderer, Context context, GoogleMap map) : base(context, map)
        {
            _renderer = renderer;
            _debouncer = new Debouncer(true, OnPerformClustering, _clusterDebounceTimeout, 10000);
        }

        /// <summary>
        /// With debounce, repeated calls are coalesced by the debouncer. Without it, clustering is
        /// posted to the main thread at once.
        /// </summary>
        public void Cluster(bool debounce = true)
        {
            if (debounce)
            {
                //progressively increasing the (re)clustering timeout, as we have more events in the heap the rendering will be longer
                var clusterDebounceTimeout = Math.Min(DefaultDebounceTimeout * ((_renderer.Markers.Count / IncrementDebounceThreshold) + 1), 3000);

                // The wait is 500 ms times (markers / 2500 + 1) using integer division, capped at
                // 3000. So 0–2499 markers give 500, 2500–4999 give 1000, and 12500 or more give
                // 3000. Only a larger value replaces the algorithm with a pre-caching one and
                // rebuilds the debouncer.
                if (_clusterDebounceTimeout < clusterDebounceTimeout)
                {
                    //create a pre caching algorithm when we receive a larger amount of data so it will be more performant. e.g. search results listed as ITEMS
                    Algorithm = new PreCachingAlgorithmDecorator(new NonHierarchicalDistanceBasedAlgorithm());
                    _clusterDebounceTimeout = clusterDebounceTimeout;

                    // The old debouncer is disposed before it is replaced, so only the new timeout
                    // stays in effect.
                    _debouncer?.Dispose();
                    _debouncer = new Debouncer(true, OnPerformClustering, _clusterDebounceTimeout, 10000);
                }
                _debouncer?.Trigger();
                return;
            }

            OnPerformClustering();
        }

        /// <summary>
        /// Runs the base clustering on the main thread. Exceptions are caught and written to the
        /// console.
        /// </summary>
        private void OnPerformClustering()
        {
            Device.BeginInvokeOnMainThread(() => 
            {
                try
                {
                    base.Cluster();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Problems when clustering", ex);
                }
            });
        }

        /// <summary>
        /// Subscribers are notified before the base click handling runs. The base result is then
        /// returned.
        /// </summary>
        public override bool OnMarkerClick(Marker? p0)
        {
            MarkerClicked?.Invoke(this, p0);
            return base.OnMarkerClick(p0);
        }
    }

    /// <summary>
    /// Snippet and Title are never assigned, so both stay null. Only Position and View carry data.
    /// </summary>
    sealed class ClusterItem : Object, IClusterItem
    {
        public LatLng Position { get; }
        public string Snippet { get; }
        public string Title { get; }
        public IMapObjectView View { get; }

        public ClusterItem(IMapObjectView view)
        {
            View = view;
            IMapObject mapObj = view.MapObject;
            Position = new LatLng(mapObj.Latitude, mapObj.Longitude);
        }
    }
}
