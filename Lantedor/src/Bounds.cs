/*
 * Holds a rectangle of coordinates as a center plus half height and half width, and derives each
 * edge from them through the normalizers that each subclass supplies. Setting one edge reads the
 * other three through their getters, so they pass through normalization before Initialize rebuilds
 * the center and halves. The coordinate-list constructor takes the northwest and southeast corners
 * from ToCoordinateBounds over the non-null points. When no corner comes back, the bounds keep the
 * unknown center and zero halves.
 */
using Lantedor.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace Lantedor
{
    /// <summary>
    /// Base of the bounds kinds: a center with half sizes, whose edges each kind normalizes its own way.
    /// </summary>
    public abstract class Bounds : IBounds
    {
        protected GeoCoordinate _center = GeoCoordinate.Unknown;

        protected Bounds()
        {
        }

        protected Bounds(IEnumerable<GeoCoordinate> coordinates)
        {
            // Null points are dropped first, so a list of only nulls ends like an empty one and
            // Initialize is not called.
            var (northwest, southeast) = coordinates.Where(c => c != null).ToCoordinateBounds();
            if (northwest != null)
                Initialize(northwest.Latitude, northwest.Longitude, southeast.Latitude, southeast.Longitude);
        }

        public string Name { get; set; }

        public virtual GeoCoordinate Center => _center;

        public double HalfWidth { get; protected set; }

        public double HalfHeight { get; protected set; }

        public double Width => HalfWidth * 2.0;

        public double Height => HalfHeight * 2.0;

        /// <summary>
        /// These default limits are unbounded, so MaximumLongitude minus MinimumLongitude overflows
        /// to infinity in Initialize and east is never shifted. A kind that overrides them with
        /// finite limits gets the wrap shift.
        /// </summary>
        public virtual double MaximumLatitude => double.MaxValue;

        public virtual double MinimumLatitude => -double.MaxValue;

        public virtual double MaximumLongitude => double.MaxValue;

        public virtual double MinimumLongitude => -double.MaxValue;

        public virtual double North
        {
            get { return NormalizeLatitude(_center.Latitude + HalfHeight); }
            set { Initialize(value, West, South, East); }
        }

        public virtual double South
        {
            get { return NormalizeLatitude(_center.Latitude - HalfHeight); }
            set { Initialize(North, West, value, East); }
        }

        public virtual double East
        {
            get { return NormalizeLongitude(_center.Longitude + HalfWidth); }
            set { Initialize(North, West, South, value); }
        }

        public virtual double West
        {
            get { return NormalizeLongitude(_center.Longitude - HalfWidth); }
            set { Initialize(North, value, South, East); }
        }

        public GeoCoordinate Northwest => new GeoCoordinate(North, West);

        public GeoCoordinate Northeast => new GeoCoordinate(North, East);

        public GeoCoordinate Southwest => new GeoCoordinate(South, West);

        public GeoCoordinate Southeast => new GeoCoordinate(South, East);

        public void Initialize(double north, double west, double south, double east)
        {
            // An east edge west of the west edge crosses the wrap line of the kinds that wrap.
            double span = MaximumLongitude - MinimumLongitude;
            // With longitude limits of -180 and 180, west 170 and east -170 give a span of 360, so
            // east becomes 190; the half width is then 10 and the center longitude 180 before
            // NormalizeLongitude.
            if (east < west && !double.IsInfinity(span))
                east += span;

            // Halves first, so the widest ranges do not overflow.
            HalfHeight = north / 2.0 - south / 2.0;
            // When east stays below west on a kind with unbounded limits, this half width comes
            // out negative.
            HalfWidth = east / 2.0 - west / 2.0;
            _center = new GeoCoordinate(NormalizeLatitude(south / 2.0 + north / 2.0), NormalizeLongitude(west / 2.0 + east / 2.0));
        }

        public abstract IBounds Clone();

        protected abstract double NormalizeLongitude(double longitude);

        protected abstract double NormalizeLatitude(double latitude);
    }
}
