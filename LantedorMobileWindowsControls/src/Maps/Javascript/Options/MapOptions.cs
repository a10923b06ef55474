using System;
using Lantedor.Mobile.Windows.Controls.Maps.Javascript.Options.Enums;
using Lantedor.Mobile.Windows.Controls.Maps.Javascript.Options;
using Newtonsoft.Json;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.Options
{
    public class MapOptions
    {
        /// <summary>
        /// Options to configure the map clustering.
        /// </summary>
        public ClusteringOption Clustering { get; set; }

        /// <summary>
        /// Minimum zoom level that is available
        /// </summary>
        public double? MinZoom { get; set; }
        /// <summary>
        /// Maximum zoom level that is available
        /// </summary>        
        public double? MaxZoom { get; set; }
        /// <summary>
        /// Maximum bounds that should be loaded
        /// </summary>
        public double[,] MaxBounds { get; set; }
        /// <summary>
        /// Boolean that dictates whether or not to return to the minimum/maximum zoom level after pinching
        /// </summary>
        public bool? BounceAtZoomLimits { get; set; }
        /// <summary>
        /// The rate of KineticPanning if deemed to be applicable
        /// </summary>
        public int? InertiaDeceleration { get; set; }
        /// <summary>
        /// Whether or not to use KineticPanning
        /// </summary>
        public bool? Inertia { get; set; }
        /// <summary>
        /// Max speed allowed for using KineticPanning
        /// </summary>        
        public int? InertiaMaxSpeed { get; set; }
        /// <summary>
        /// Value between 0 and 1 that determines the amount by which the map will speed up when panning to a larger zoom level
        /// </summary>
        public double? MaxBoundsViscosity { get; set; }

        /// <summary>
        ///  Controls whether or not the control for "Leaflet" should be displayed
        /// </summary>
        public bool? AttributionControl { get; set; }
        public AttributionMargin AttributionMargin { get; set; }
        /// <summary>
        /// Defaults to "bottomleft", so the attribution position is set even when a caller never
        /// assigns it.
        /// </summary>
        public string AttributionPosition { get; set; } = "bottomleft";

        public bool? CenterViewOnSelect { get; set; }

        /// If true, selected elements will remain selected when out of bounds.
        public bool? KeepSelectedWhenOutOfBounds { get; set; }

        public double[,] InitialBounds { get; set; }
        public double[] Center { get; set; }

        /// <summary>
        /// Only clustering is filled in; every nullable option stays null and all other options are
        /// left unset.
        /// </summary>
        public static MapOptions CreateDefault()
        {
            return new MapOptions
            {
                Clustering = new ClusteringOption
                {
                    SpiderfyOnMaxZoom = false,
                    MaxClusterRadius = 50,
                    ChunkedLoading = true,
                }
            };
        }

        /// <summary>
        /// Converted with PlainJsonStringConverter rather than the default string handling; keep
        /// the attribute if the property is renamed or moved.
        /// </summary>
        [JsonConverter(typeof(PlainJsonStringConverter))]
        public string Crs { get; set; } = null;

        /// <summary>
        /// Set the coordinate reference system used by the geo referenced image
        /// </summary>
        [JsonConverter(typeof(PlainJsonStringConverter))]
        public string GeoReferencedImageCRS { get; set; } = null;
    }
}
