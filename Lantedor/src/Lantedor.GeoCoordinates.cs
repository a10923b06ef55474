using Lantedor.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Lantedor
{
    /// <summary>
    /// The IBounds interface exposed by GeoBounds and ImageBounds defines properties and methods relations to bounds coordinates
    /// </summary>
    [TypeConverter(typeof(GeoBoundsConverter))]
    public sealed class GeoBounds : Bounds, IFormattable
    {
        #region Properties
        /// <summary>
        /// Gets maximum valid latitude that can be used in a bounds, which is 90
        /// </summary>
        public override double MaximumLatitude => 90.0;

        /// <summary>
        /// Gets minimum valid latitude that can be used in a bounds, which is -90
        /// </summary>
        public override double MinimumLatitude => -90.0;

        /// <summary>
        /// Gets maximum valid longitude that can be used in a bounds, which is 180
        /// </summary>
        public override double MaximumLongitude => 180.0;

        /// <summary>
        /// Gets minimum valid longitude that can be used in a bounds, which is -180
        /// </summary>
        public override double MinimumLongitude => -180.0;

        /// <summary>
        /// Gets or sets the longitude of the easterly edge of a bounds.
        /// </summary>
        /// <remarks>
        /// If this is a world view bounds, 180 longitude is returned as easterly edge
        /// </remarks>
        public override double East
        {
            get
            {
                // A HalfWidth of 180 means the bounds spans every longitude. The edges are then
                // pinned to -180 and 180, whatever the base class would compute from the center.
                if (IsWorldView())
                    return MaximumLongitude;

                return base.East;
            }
            // The other three edges are read through their getters, so on a world-view bounds West
            // comes back as -180 and is written into Initialize as such.
            set { Initialize(North, West, South, value); }
        }

        /// <summary>
        /// Gets or sets the longitude of the westerly edge of a bounds, normalized betwen -180.0 to 180.0.
        /// </summary>
        /// <remarks>
        /// If this is a world view bounds, -180 longitude is returned as westerly edge.
        /// </remarks>
        public override double West
        {
            get
            {
                if (IsWorldView())
                    return MinimumLongitude;

                return base.West;
            }
            // As with East: on a world-view bounds, East is read as 180 and fed back into
            // Initialize.
            set { Initialize(North, value, South, East); }
        }
        #endregion Properties

        #region Constructors
        public GeoBounds()
        {
            // Only the center is set here. It refers to the shared NullIsland instance, since
            // GeoCoordinate is a class.
            _center = Lantedor.GeoCoordinate.NullIsland;
        }

        public GeoBounds(IEnumerable<GeoCoordinate> coordinates) : base(coordinates)
        {
        }

        /// <summary>
        /// Initializes a new instance of the bounds class.
        /// </summary>
        /// <param Name="topLeft">The top left GPS coordinate.</param>
        /// <param Name="bottomRight">The bottom right GPS coordinate.</param>
        public GeoBounds(GeoCoordinate topLeft, GeoCoordinate bottomRight) : base(new[] { topLeft, bottomRight })
        {
        }

        /// <summary>
        /// Initializes a new instance of the bounds class at a specific center.
        /// </summary>
        /// <param Name="center">center GPS coordinate (must not be null).</param>
        /// <param Name="width">the width of the bounds (in arcs).</param>
        /// <param Name="height">the height of the bounds (in arcs).</param>
        public GeoBounds(GeoCoordinate center, double width, double height)
        {
            _center = center;

            // Width and height are full spans in degrees, and the bounds stores half of each. For
            // example, a width of 20 gives a HalfWidth of 10.
            HalfWidth = width / 2.0;
            HalfHeight = height / 2.0;
        }

        /// <summary>
        /// Initializes a new instance of the bounds class squared at a specific center and meters
        /// </summary>
        /// <param Name="center">The GPS coordinate point.</param>
        /// <param Name="meters">The radius to search for coordinates.</param>
        public GeoBounds(GeoCoordinate center, double meters)
        {
            _center = center;

            // meters is the half size and is converted directly. At the equator, 1000 gives
            // 1000 / 111320 ≈ 0.00898 degrees, so HalfWidth and HalfHeight are ≈ 0.00898.
            // The longitude scale is used for both axes. Near ±90 the cosine approaches
            // zero and the degree value grows without bound.
            double value = MetersToDecimalDegrees(meters, _center.Latitude);
            HalfWidth = value;
            HalfHeight = value;
        }

        /// <summary>
        /// Initializes a new instance of the bounds class based on an edge array (north, west, south, east) because WPF doesn't have persistence for a bounds
        /// </summary>
        /// <param Name="north">The northern bound</param>
        /// <param Name="west">The western bound</param>
        /// <param Name="south">The southern bound</param>
        /// <param Name="east">The eastern bound</param>
        public GeoBounds(double north, double west, double south, double east)
        {
            Initialize(north, west, south, east);
        }
        #endregion Constructors

        #region Methods
        public override IBounds Clone()
        {
            // Built from the corners, so the copy keeps the runtime type GeoBounds.
            // GeoMath.Multiply relies on this to return the same kind of bounds.
            return new GeoBounds(Northwest, Southeast);
        }

        /// <summary>
        /// Equal when center, HalfWidth and HalfHeight all match exactly. The center comparison
        /// uses GeoCoordinate equality, where NaN matches NaN; the half sizes use ==, where it does
        /// not.
        /// </summary>
        public static bool operator ==(GeoBounds rect1, GeoBounds rect2)
        {
            if (ReferenceEquals(rect1, rect2))
            {
                return true;
            }
            // The object casts keep these null checks from calling this operator again.
            if ((null == (object)rect1) || (null == (object)rect2))
            {
                return false;
            }

            return (rect1._center == rect2._center) && (rect1.HalfWidth == rect2.HalfWidth) && (rect1.HalfHeight == rect2.HalfHeight);
        }

        public static bool operator !=(GeoBounds rect1, GeoBounds rect2)
        {
            return !(rect1 == rect2);
        }

        #region Equality
        public override bool Equals(object obj)
        {
            return obj != null && obj is GeoBounds && (this == (GeoBounds)obj);
        }

        public override int GetHashCode()
        {
            // Uses the same three values that == compares, so equal bounds hash alike.
            return _center.GetHashCode() ^ HalfWidth.GetHashCode() ^ HalfHeight.GetHashCode();
        }
        #endregion Equality

        #region Serialization
        public override string ToString()
        {
            return ((IFormattable)this).ToString(null, null);
        }

        public string ToString(IFormatProvider provider)
        {
            return ((IFormattable)this).ToString(null, provider);
        }
        #endregion Serialization

        private bool IsWorldView()
        {
            // double.Epsilon is the smallest positive double, so in practice this holds only when
            // HalfWidth is exactly 180, as with a width of 360.
            return (Math.Abs(HalfWidth - MaximumLongitude) < double.Epsilon);
        }

        #endregion Methods

        #region IFormattable
        string IFormattable.ToString(string format, IFormatProvider provider)
        {
            // A null format becomes "{0:}" in the pattern. GeoCoordinate does not implement
            // IFormattable, so each corner prints through its own ToString in the invariant
            // culture. Northwest (10, -5) and southeast (2, 7) give "10, -5 2, 7".
            return string.Format(provider,
                "{0:" + format + "} {1:" + format + "}",
                Northwest, Southeast);
        }
        #endregion IFormattable

        #region Private methods
        private static double MetersToDecimalDegrees(double meters, double latitude)
        {
            // Divides by the length of one degree of longitude at this latitude: 111320 m at
            // latitude 0, 55660 m at latitude 60.
            return meters / (111320.0 * Math.Cos(latitude * (Math.PI / 180.0)));
        }
        #endregion Private methods

        #region IBounds methods

        /// <summary>
        /// Normalize a Longitude to be %[minimumLongitude,maximumLongitude]
        /// </summary>
        /// <param Name="longitude"></param>
        /// <returns>The normalized longitude value %[minimumLongitude,maximumLongitude]</returns>
        protected override double NormalizeLongitude(double longitude)
        {
            // Out-of-range values wrap around rather than clamp, so 190 becomes -170.
            return GeoMath.NormalizeCoordinate(longitude, MinimumLongitude, MaximumLongitude);
        }

        /// <summary>
        /// Normalize a Latitude to be %[90, -90]
        /// </summary>
        /// <param Name="latitude"></param>
        /// <returns>The normalized latitude value %[minimumLatitude,maximumLatitude]</returns>
        protected override double NormalizeLatitude(double latitude)
        {
            // Latitude wraps the same way over a span of 180, so 100 becomes -80.
            return GeoMath.NormalizeCoordinate(latitude, MinimumLatitude, MaximumLatitude);
        }
        #endregion IBounds methods
    }

    internal sealed class GeoBoundsConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Only strings are accepted. Other source types are refused without consulting the
            // base converter.
            return sourceType == typeof(String);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // Expects "north,west,south,east" with '.' as the decimal point, whatever the culture
            // argument says, e.g. "10.5,-3,2,7". double.Parse allows whitespace around each
            // number.
            if (value is string InputString)
            {
                var parameters = InputString.Split(',');

                // An empty string splits into one element and fails here, as does any count other
                // than four. An unparsable number throws FormatException from double.Parse.
                if (parameters.Length != 4)
                    throw new FormatException();

                return new GeoBounds(double.Parse(parameters[0], CultureInfo.InvariantCulture), double.Parse(parameters[1], CultureInfo.InvariantCulture), double.Parse(parameters[2], CultureInfo.InvariantCulture), double.Parse(parameters[3], CultureInfo.InvariantCulture));
            }

            throw new NotSupportedException("Empty string");
        }
    }

    /// <summary>
    /// Represents a GPS coordinate as a lat and lon
    /// </summary>
    public sealed class GeoCoordinate : IEquatable<GeoCoordinate>
    {
        private double _latitude;
        private double _longitude;

        /// <summary>
        /// Unknown is NaN/NaN and NullIsland is 0/0. Both are shared instances whose Latitude and
        /// Longitude have public setters, so assigning through them changes IsNull, IsUnknown and
        /// ToString for every caller.
        /// </summary>
        public static readonly GeoCoordinate Unknown = new GeoCoordinate();

        public static readonly GeoCoordinate NullIsland = new GeoCoordinate(0, 0);

        /// <summary>
        /// True for any coordinate at exactly 0, 0, not only the NullIsland instance.
        /// </summary>
        public bool IsNull => Equals(NullIsland);

        /// <summary>
        /// Works because Equals uses double.Equals, which treats NaN as equal to NaN, unlike ==.
        /// </summary>
        public bool IsUnknown => Equals(Unknown);

        public double Latitude { get => _latitude; set => _latitude = value; }

        public double Longitude { get => _longitude; set => _longitude = value; }

        public GeoCoordinate()
        {
            _latitude = double.NaN;
            _longitude = double.NaN;
        }

        public GeoCoordinate(double latitude, double longitude)
        {
            _latitude = latitude;
            _longitude = longitude;
        }

        public static bool operator !=(GeoCoordinate left, GeoCoordinate right)
        {
            return !(left == right);
        }

        public static bool operator ==(GeoCoordinate left, GeoCoordinate right)
        {
            // ReferenceEquals avoids calling Equals on a null left side. Null equals only null.
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public bool Equals(GeoCoordinate other)
        {
            // This goes through operator ==. A non-null other leads to other.Equals(null), which
            // hits the null-null case and returns false, so the recursion ends there.
            if (other == null)
                return false;

            // double.Equals makes NaN equal to NaN, which lets every NaN/NaN coordinate equal
            // Unknown. 0.0 and -0.0 also compare equal.
            return _latitude.Equals(other._latitude) && _longitude.Equals(other._longitude);
        }

        public override bool Equals(object obj)
        {
            return obj is GeoCoordinate coordinate ? Equals(coordinate) : base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return _latitude.GetHashCode() ^ _longitude.GetHashCode();
        }

        public override string ToString()
        {
            // Only a NaN/NaN coordinate prints as "Unknown". A single NaN prints as "NaN", e.g.
            // "NaN, 5".
            if (this == Unknown)
                return "Unknown";

            // The invariant culture keeps the decimal point fixed: (47.5, -122.3) gives "47.5,
            // -122.3".
            return Latitude.ToString("G", CultureInfo.InvariantCulture) + ", " + Longitude.ToString("G", CultureInfo.InvariantCulture);
        }

        public double DistanceTo(GeoCoordinate targetCoordinates, UnitOfLength unitOfLength = null)
        {
            // A null unit means kilometers.
            if (unitOfLength == null)
                unitOfLength = UnitOfLength.Kilometers;

            var thisLatRad = Math.PI * Latitude / 180.0;
            var targetLatRad = Math.PI * targetCoordinates.Latitude / 180.0;
            var longDifference = Longitude - targetCoordinates.Longitude;
            var toLatRad = Math.PI * longDifference / 180.0;

            // Spherical law of cosines: this is the cosine of the central angle between the two
            // points.
            double distance = Math.Sin(thisLatRad) * Math.Sin(targetLatRad) + Math.Cos(thisLatRad) * Math.Cos(targetLatRad) * Math.Cos(toLatRad);

            distance = Math.Acos(distance);
            // The angle is now in degrees. One degree of arc is 60 nautical miles, and 1.1515
            // turns those into statute miles. One degree therefore gives about 69.09 miles, or
            // 111.19 km.
            distance = (distance * 180.0) / Math.PI;

            //STATUTE MILES. REF: http://www.nhc.noaa.gov/gccalc.shtml
            distance = distance * 60.0 * 1.1515;

            return unitOfLength.ConvertFromMiles(distance);
        }

        public class UnitOfLength
        {
            private readonly double _fromMilesFactor;
            /// <summary>
            /// The constructor is private, so units come only from the fields below. Each factor
            /// multiplies a statute-mile value.
            /// </summary>
            private UnitOfLength(double fromMilesFactor)
            {
                _fromMilesFactor = fromMilesFactor;
            }

            //from http://geobytes.com/blog/how-do-you-calculate-distances-in-miles-nautical-miles-and-kilometer/
            //in EN-ASTC GIS convertion charges available @ http://geobytes.com/lib/exe/fetch.php?media=blog:general:distance-miles_nautical-miles_-_kilometers.xlsx
            public static UnitOfLength Kilometers = new UnitOfLength(1.609344);
            public static UnitOfLength NauticalMiles = new UnitOfLength(0.8684);
            public static UnitOfLength Miles = new UnitOfLength(1);

            public double ConvertFromMiles(double input)
            {
                return input * _fromMilesFactor;
            }
        }
    }

    /// <summary>
    /// Contains a static class with useful tools for GeoBounds calculations.
    /// </summary>
    public static class GeoTools
    {
        /// <summary>
        /// GeographicToLogical scales longitude in radians by this value and adds 0.5. This maps
        /// longitudes -180, 0 and 180 to x = 0, 0.5 and 1.
        /// </summary>
        public static readonly double HalfPI = 0.159154943091895;
        public static readonly double RadiansToDegrees = 57.2957795130823;

        private const double ConversionFactor = Math.PI / 180.0;

        /// Earth circumference in meters 40,075,017 m circumference = C = 2 π r where r is the equatorial radius = 6378137m
        /// https://en.wikipedia.org/wiki/Earth_radius
        private const double EarthCircumferenceInMeters = 40075017;

        // Earth radius in meters.
        private const double EarthRadiusInMeters = 6371000;

        /// <summary>
        /// The negative scale puts north at smaller y: latitude 0 maps to y = 0.5, and positive
        /// latitudes move toward 0.
        /// </summary>
        private static readonly double ScaleY = -HalfPI;

        private static readonly double OffsetY = 0.5;

        private static readonly double ScaleX = HalfPI;

        private static readonly double OffsetX = 0.5;

        /// <summary>
        /// Converts the provided decimal degrees to distance, based on the map latitude.
        /// The distance calculated is the approximated distance between two longitudes
        /// at a certain latitude, i.e. 26.7 degree is ~20km at latitude -70.
        /// </summary>
        /// <param Name="degrees">The degrees to convert</param>
        /// <param Name="latitude">The map latitude</param>
        /// <returns>The distance is returned in meters</returns>
        public static Distance DecimalDegreesToDistance(double degrees, double latitude)
        {
            // One degree gives 111320 m at latitude 0 and 55660 m at latitude 60.
            var distance = degrees * (111320.0 * Math.Cos(latitude * ConversionFactor));
            return new Distance(distance, DistanceUnit.Meters);
        }

        /// <summary>
        /// Converts the provided distance to rusing the angular measure distance, based on the map latitude.
        /// distance, based on the map latitude.
        /// The value calculated is the approximated decimal degrees between two longitudes
        /// at a certain latitude, i.e. 2064 km at latitude -70 is ~49 degree.
        /// </summary>
        /// <param Name="Distance">The value to convert</param>
        /// <param Name="latitude">The map latitude</param>
        /// <returns>The decimal degree is returned as result</returns>
        public static double DistanceToDecimalDegrees(Distance distance, double latitude)
        {
            double meters = distance.ToMeters().Value;
            // Inverse of DecimalDegreesToDistance, so 55660 m at latitude 60 gives 1 degree. Near
            // ±90 the divisor tends to zero and the result grows very large.
            return (meters / (111320.0 * Math.Cos(latitude * ConversionFactor)));
        }

        /// <summary>
        /// Gets the Distance between 2 GPS coordinates using the Haversine formula
        /// </summary>
        /// <param Name="latA">Latitude of the first GPS coordinate</param>
        /// <param Name="lonA">Longitude of the first GPS coordinate</param>
        /// <param Name="latB">Latitude of the second GPS coordinate</param>
        /// <param Name="lonB">Longitude of the second GPS coordinate</param>
        /// <returns>The distance in meters</returns>
        public static Distance GetDistance(double latA, double lonA, double latB, double lonB)
        {
            GeoCoordinate coordA = new GeoCoordinate(latA, lonA);
            GeoCoordinate coordB = new GeoCoordinate(latB, lonB);

            return GetDistance(coordA, coordB);
        }

        /// <summary>
        /// Gets the Distance between 2 GPS coordinates using the Haversine formula
        /// </summary>
        /// <param Name="coordA">The first GPS coordinate</param>
        /// <param Name="coordB">The second GPS coordinate</param>
        /// <returns>The distance in meters</returns>
        public static Distance GetDistance(GeoCoordinate coordA, GeoCoordinate coordB)
        {
            // Haversine distance in meters on a sphere of radius 6,371,000 m.
            double distance = Distance(coordA, coordB);
            // Longitudes 170 and -170 are 340 apart. The haversine formula already gives the
            // shorter way round for such pairs.
            return new Distance(distance, DistanceUnit.Meters);
        }

        /// <summary>
        /// Converts a logical point(X, Y) to a GPS coordinate by using the Mercator conversion
        /// </summary>
        /// <param Name="logicalX">The logical X coordinate</param>
        /// <param Name="logicalY">The logical Y coordinate</param>
        /// <returns>The computed GPS coordinate</returns>
        public static GeoCoordinate LogicalToGeographic(double logicalX, double logicalY)
        {
            // Inverse of GeographicToLogical: (x, y) = (1, 0.5) gives latitude 0, longitude 180.
            // Because ScaleY is negative, y below 0.5 gives a positive latitude.
            return new GeoCoordinate(Math.Atan(Math.Sinh((logicalY - OffsetY) / ScaleY)) * RadiansToDegrees, (logicalX - OffsetX) * RadiansToDegrees / ScaleX);
        }

        /// <summary>
        /// Converts a GPS coordinate (latitude, longitude) to a logical point by using the Mercator conversion
        /// </summary>
        /// <param Name="latitude">GPS latitude coordinate</param>
        /// <param Name="longitude">GPS longitude coordinate</param>
        /// <param Name="logicalX">The logical X coordinate</param>
        /// <param Name="logicalY">The logical Y coordinate</param>
        public static void GeographicToLogical(double latitude, double longitude, out double logicalX, out double logicalY)
        {
            double sin = Math.Sin(latitude * ConversionFactor);

            double scaleOffsetX = HalfPI;
            double scaleOffsetY = -scaleOffsetX;

            logicalX = longitude * ConversionFactor * scaleOffsetX + OffsetX;
            // 0.5·ln((1+sin)/(1−sin)) is the Mercator y in radians. Latitude 0 gives y = 0.5.
            logicalY = 0.5 * Math.Log((1 + sin) / (1 - sin)) * scaleOffsetY + OffsetY;
            // Toward latitude -90, y grows past 1, and at -90 it is infinite. This caps it at 1.
            if (logicalY > 1)
            {
                logicalY = 1;
            }
        }

        /// <summary>
        /// Converts a value from radian to degree by using the reference value of Pi
        /// </summary>
        /// <param Name="rad">The radian value to convert</param>
        /// <returns>The computed degree value</returns>
        public static double ToDegree(double rad)
        {
            return (rad / Math.PI) * 180.0;
        }

        /// <summary>
        /// Converts a value from degree to radian by using the reference value of Pi
        /// </summary>
        /// <param Name="val">The degree value to convert</param>
        /// <returns>The computed radian value</returns>
        public static double ToRadian(double val)
        {
            return ConversionFactor * val;
        }

        /// <summary>
        /// Computes the distance between 2 GPS coordinates
        /// </summary>
        /// <param Name="pos1">GPS coordinate #1</param>
        /// <param Name="pos2">GPS coordinate #2</param>
        /// <returns>The distance in meters</returns>
        private static double Distance(GeoCoordinate pos1, GeoCoordinate pos2)
        {
            double deltaLatitude = ToRadian(pos2.Latitude - pos1.Latitude);
            double deltaLongitude = ToRadian(pos2.Longitude - pos1.Longitude);

            double a = Math.Sin(deltaLatitude / 2) * Math.Sin(deltaLatitude / 2) + Math.Cos(ToRadian(pos1.Latitude)) * Math.Cos(ToRadian(pos2.Latitude)) * Math.Sin(deltaLongitude / 2) * Math.Sin(deltaLongitude / 2);
            // Rounding can push sqrt(a) slightly above 1 for nearly antipodal points, and Asin
            // would then return NaN. The Min keeps it in range.
            double c = 2d * Math.Asin(Math.Min(1, Math.Sqrt(a)));
            double distance = EarthRadiusInMeters * c;

            return distance;
        }
    }

    /// <summary>
    /// Flat counterpart of GeoBounds. Latitude and Longitude hold y and x in the image's own units;
    /// they are never normalized, and intersection tests do not wrap.
    /// </summary>
    [TypeConverter(typeof(ImageBoundsConverter))]
    public sealed class ImageBounds : Bounds, IFormattable
    {
        #region Constructors
        public ImageBounds()
        {
            // Starts out spanning the full Minimum and Maximum latitude and longitude range that
            // Bounds defines for this type.
            Initialize(MaximumLatitude, MinimumLongitude, MinimumLatitude, MaximumLongitude);
        }

        /// <summary>
        /// Initializes a new instance of the bounds class with a north-west/ south-east GeoCoordinate
        /// </summary>
        /// <param Name="topLeft">The top-left GeoCoordinate</param>
        /// <param Name="bottomRight">The bottom-right GeoCoordinate</param>
        public ImageBounds(GeoCoordinate topLeft, GeoCoordinate bottomRight) : base(new[] { topLeft, bottomRight })
        {
        }

        public ImageBounds(GeoCoordinate center)
        {
            _center = center;
        }

        /// <summary>
        /// Initializes a new instance of the bounds class at a specific center.
        /// </summary>
        /// <param Name="center">center GPS coordinate (must not be null).</param>
        /// <param Name="width">the width of the bounds (in arcs).</param>
        /// <param Name="height">the height of the bounds (in arcs).</param>
        public ImageBounds(GeoCoordinate center, double width, double height)
        {
            _center = center;

            HalfWidth = width / 2.0;
            HalfHeight = height / 2.0;
        }

        /// <summary>
        /// Initializes a new instance of the bounds class based on an edge array (north, west, south, east) because WPF doesn't have persistence for a bounds
        /// </summary>
        /// <param Name="north">The northern bound</param>
        /// <param Name="west">The western bound</param>
        /// <param Name="south">The southern bound</param>
        /// <param Name="east">The eastern bound</param>
        public ImageBounds(double north, double west, double south, double east)
        {
            Initialize(north, west, south, east);
        }
        #endregion Constructors

        #region Methods
        public override IBounds Clone()
        {
            // Clone keeps the runtime type ImageBounds, which GeoMath.Multiply relies on.
            return new ImageBounds(Northwest, Southeast);
        }

        /// <summary>
        /// Same exact comparison as GeoBounds: center by GeoCoordinate equality, half sizes by ==.
        /// </summary>
        public static bool operator ==(ImageBounds rect1, ImageBounds rect2)
        {
            if (ReferenceEquals(rect1, rect2))
            {
                return true;
            }
            if ((null == (object)rect1) || (null == (object)rect2))
            {
                return false;
            }

            return (rect1._center == rect2._center) && (rect1.HalfWidth == rect2.HalfWidth) && (rect1.HalfHeight == rect2.HalfHeight);
        }

        public static bool operator !=(ImageBounds rect1, ImageBounds rect2)
        {
            return !(rect1 == rect2);
        }

        public override bool Equals(object obj)
        {
            return obj != null && obj is ImageBounds && (this == (ImageBounds)obj);
        }

        public override int GetHashCode()
        {
            return _center.GetHashCode() ^ HalfWidth.GetHashCode() ^ HalfHeight.GetHashCode();
        }

        #region Serialization
        public override string ToString()
        {
            return ((IFormattable)this).ToString(null, null);
        }

        public string ToString(IFormatProvider provider)
        {
            return ((IFormattable)this).ToString(null, provider);
        }
        #endregion Serialization
        #endregion Methods

        #region IFormattable
        string IFormattable.ToString(string format, IFormatProvider provider)
        {
            // Same output as GeoBounds: corners printed through GeoCoordinate.ToString in the
            // invariant culture.
            return string.Format(provider,
                "{0:" + format + "} {1:" + format + "}",
                Northwest, Southeast);
        }
        #endregion IFormattable

        #region Private methods
        protected override double NormalizeLongitude(double longitude)
        {
            // Cartesian bounds use real-world coordinates (meters, pixels, etc.) so there is no need for normalization.
            return longitude;
        }

        protected override double NormalizeLatitude(double latitude)
        {
            // Cartesian bounds use real-world coordinates (meters, pixels, etc.) so there is no need for normalization.
            return latitude;
        }
        #endregion Private methods
    }

    internal sealed class ImageBoundsConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(String);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string InputString)
            {
                // Same "north,west,south,east" invariant-culture format as GeoBoundsConverter. Any
                // count other than four throws FormatException.
                var parameters = InputString.Split(',');

                if (parameters.Length != 4)
                    throw new FormatException();

                return new ImageBounds(double.Parse(parameters[0], CultureInfo.InvariantCulture), double.Parse(parameters[1], CultureInfo.InvariantCulture), double.Parse(parameters[2], CultureInfo.InvariantCulture), double.Parse(parameters[3], CultureInfo.InvariantCulture));
            }

            throw new NotSupportedException("Empty string");
        }
    }

    /// <summary>
    /// Contains a static class with useful tools for bounds math calculations
    /// </summary>
    public static class GeoMath
    {
        #region Methods
        /// <summary>
        /// Returns true in the provided GPS coordinates are contained into the current bounds
        /// </summary>
        /// <param Name="containerBounds">The container bounds</param>
        /// <param Name="coordinate">GPS coordinates to use for the calculations</param>
        /// <returns>True if the provided GPS coordinates are in the instance bounds boundaries</returns>
        public static bool Contains<T>(T containerBounds, GeoCoordinate coordinate) where T : IBounds
        {
            // Edges count as inside, and the container's corner order does not matter.
            return Contains(coordinate, containerBounds.Northwest, containerBounds.Southeast);
        }

        /// <summary>
        /// Returns true in the provided bounds are contained into the current bounds
        /// </summary>
        /// <param Name="containerBounds">The container bounds</param>
        /// <param Name="containedBounds">The bounds to use for calculations</param>
        /// <returns>True if the provided coordinates are in the current bounds boundaries</returns>
        public static bool Contains<T>(T containerBounds, T containedBounds) where T : IBounds
        {
            // Both bounds are axis-aligned, so the contained one is inside when its two opposite
            // corners are. Mixing GeoBounds and ImageBounds throws, even though both satisfy T.
            if (containerBounds is GeoBounds && containedBounds is GeoBounds)
            {
                if (!Contains(containedBounds.Northwest, containerBounds.Northwest, containerBounds.Southeast))
                    return false;

                if (!Contains(containedBounds.Southeast, containerBounds.Northwest, containerBounds.Southeast))
                    return false;

                return true;
            }
            else if (containerBounds is ImageBounds && containedBounds is ImageBounds)
            {
                if (!Contains(containedBounds.Northwest, containerBounds.Northwest, containerBounds.Southeast))
                    return false;

                if (!Contains(containedBounds.Southeast, containerBounds.Northwest, containerBounds.Southeast))
                    return false;

                return true;
            }
            else
            {
                throw new ArgumentException("Invalid bounds for Contains. Bounds must be of same type.");
            }
        }

        /// <summary>
        /// Returns true if the 2 bounds are intersected
        /// </summary>
        /// <param Name="firstBounds">The first bounds to intersect</param>
        /// <param Name="secondBounds">The second bounds to intersect</param>
        /// <returns>True if the bounds are connected to each other</returns>
        public static bool Intersects<T>(T firstBounds, T secondBounds) where T : IBounds
        {
            // GeoBounds compare longitude gaps with wrapping at ±180, while ImageBounds compare
            // them as plain numbers.
            if (firstBounds is GeoBounds geoBoundsA && secondBounds is GeoBounds geoBoundsB)
            {
                return GeoIntersects(geoBoundsA, geoBoundsB);
            }
            else if (firstBounds is ImageBounds imageBoundsA && secondBounds is ImageBounds imageBoundsB)
            {
                return CartesianIntersects(imageBoundsA, imageBoundsB);
            }
            else
            {
                throw new ArgumentException("Invalid bounds intersection. Bounds must be of same type.");
            }
        }

        /// <summary>
        /// Checks if at least part of a polygon is visible inside the provided bounds.
        /// </summary>
        /// <param Name="points"></param>
        /// <param Name="bounds"></param>
        /// <returns>True if the polygon has at least one point visible inside the provided bounds</returns>
        public static bool IsPolygonVisibleInBounds<T>(IEnumerable<GeoCoordinate> points, T bounds) where T : IBounds
        {
            // Works on the polygon's bounding box, not on its outline. A bounds that overlaps the
            // box counts as visible.
            var polygonBounds = GetBoundsFromPolygon(points, bounds);
            return Intersects(polygonBounds, bounds) || Contains(polygonBounds, bounds) || Contains(bounds, polygonBounds);
        }

        /// <summary>
        /// Gets multiplied bounds from a source bounds multiplied by a factor.
        /// </summary>
        /// <param Name="bounds">The bounds to multiply.</param>
        /// <param Name="factor">The multiplication factor.</param>
        /// <returns>Bounds that result from the multiplication.</returns>
        public static IBounds Multiply<T>(T bounds, double factor) where T : IBounds
        {
            // Cloning first keeps the result the same runtime type as the input.
            IBounds multipliedBounds = bounds.Clone();

            // Each side moves out by the half size times (factor - 1), so HalfWidth 10 and factor
            // 1.5 move west and east out by 5 each. Factor 1 changes nothing, factors below 1
            // shrink the bounds, and 0 collapses it to the center.
            double deltaFactor = bounds.HalfWidth * factor - bounds.HalfWidth;
            double deltaFactorY = bounds.HalfHeight * factor - bounds.HalfHeight;

            double minLatitude = bounds.MinimumLatitude;
            double maxLatitude = bounds.MaximumLatitude;
            double minLongitude = bounds.MinimumLongitude;
            double maxLongitude = bounds.MaximumLongitude;

            // Edges are clamped to the type's limits rather than wrapped, so growth past ±180
            // longitude stops at the limit.
            double west = LimitCoordinate(bounds.West - deltaFactor, minLongitude, maxLongitude);
            double north = LimitCoordinate(bounds.North + deltaFactorY, minLatitude, maxLatitude);
            double east = LimitCoordinate(bounds.East + deltaFactor, minLongitude, maxLongitude);
            double south = LimitCoordinate(bounds.South - deltaFactorY, minLatitude, maxLatitude);

            multipliedBounds.Initialize(north, west, south, east);

            return multipliedBounds;
        }

        public static double NormalizeCoordinate(double coordinate, double minValue, double maxValue)
        {
            // In-range values, including the limits themselves, are returned unchanged.
            if (coordinate >= minValue && coordinate <= maxValue)
            {
                return coordinate;
            }
            double bound = Math.Abs(maxValue - minValue);
            double halfWorld = bound / 2;
            // Shifts by whole spans into the range. With -180..180, 190 gives 190 - 360 = -170,
            // and -190 gives 170.
            double result = coordinate - (Math.Floor((coordinate + halfWorld) / bound) * bound);
            return result;
        }

        /// <summary>
        /// Checks if the center coordinate of a reference bounds is contained in the minimum bounds surrounding the provided polygon.
        /// </summary>
        /// <param Name="points"></param>
        /// <param Name="bounds"></param>
        /// <returns>True if the provided polygon contains the center of the provided bounds.</returns>
        public static bool PolygonContainsCenterOfBounds<T>(IEnumerable<GeoCoordinate> points, T bounds) where T : IBounds
        {
            var polygonBounds = GetBoundsFromPolygon(points, bounds);
            // Checks against the polygon's bounding box, not its outline, with edges counting as
            // inside.
            return Contains(bounds.Center, polygonBounds.Northwest, polygonBounds.Southeast);
        }
        #endregion Methods

        #region Private methods
        private static bool CartesianIntersects(ImageBounds firstBounds, ImageBounds secondBounds)
        {
            return IntersectsInternal(firstBounds, secondBounds);
        }

        private static bool Contains(GeoCoordinate coordinate, GeoCoordinate topLeft, GeoCoordinate bottomRight)
        {
            return Contains(coordinate.Latitude, coordinate.Longitude, topLeft, bottomRight);
        }

        private static bool Contains(double latitude, double longitude, GeoCoordinate topLeft, GeoCoordinate bottomRight)
        {
            // Taking min and max makes corner order irrelevant, and both edges are inclusive.
            double normalizedTopLeftLat = Math.Max(topLeft.Latitude, bottomRight.Latitude);
            double normalizedTopLeftHeight = Math.Min(bottomRight.Latitude, topLeft.Latitude);

            if (latitude <= normalizedTopLeftLat && latitude >= normalizedTopLeftHeight)
            {
                double normalizedBottomLeftLon = Math.Min(topLeft.Longitude, bottomRight.Longitude);
                double normalizedBottomRightLon = Math.Max(bottomRight.Longitude, topLeft.Longitude);

                if (longitude <= normalizedBottomRightLon && longitude >= normalizedBottomLeftLon)
                {
                    return true;
                }
            }

            return false;
        }

        private static bool GeoIntersects(GeoBounds firstBounds, GeoBounds secondBounds)
        {
            return IntersectsInternal(firstBounds, secondBounds, -180.0, 180.0);
        }

        /// <summary>
        /// Gets the bounds (northwest/southeast coordinates) surrounding the provided polygon.
        /// </summary>
        /// <param Name="points"></param>
        /// <param Name="referenceBounds">An example of what type of bounds we want to return.</param>
        /// <returns></returns>
        private static IBounds GetBoundsFromPolygon(IEnumerable<GeoCoordinate> points, IBounds referenceBounds)
        {
            // An empty sequence yields null corners, which are passed to the constructor as they
            // are.
            var (northwest, southeast) = points.ToCoordinateBounds();
            IBounds bounds = null;

            // A reference bounds of any other type leaves the result null.
            if (referenceBounds is GeoBounds)
            {
                bounds = new GeoBounds(northwest, southeast);
            }
            else if (referenceBounds is ImageBounds)
            {
                bounds = new ImageBounds(northwest, southeast);
            }

            return bounds;
        }

        private static bool IntersectsInternal<T>(T firstBounds, T secondBounds, double minLongitude = -double.MaxValue, double maxLongitude = double.MaxValue) where T : IBounds
        {
            // Two boxes overlap when the center distance on each axis is no more than the sum of
            // their half sizes. Touching edges count.
            double latDistance = Math.Abs(firstBounds.Center.Latitude - secondBounds.Center.Latitude);
            double longDistance = Math.Abs(firstBounds.Center.Longitude - secondBounds.Center.Longitude);

            // With the default ±double.MaxValue limits, any finite gap is already in range, so
            // ImageBounds gaps are never wrapped. GeoBounds gaps over 180 are wrapped into
            // -180..180.
            double normalizedLongDistance = Math.Abs(NormalizeCoordinate(longDistance, minLongitude, maxLongitude));

            double sumHalfWidth = firstBounds.HalfWidth + secondBounds.HalfWidth;
            double sumHalfHeight = firstBounds.HalfHeight + secondBounds.HalfHeight;

            return latDistance <= sumHalfHeight && normalizedLongDistance <= sumHalfWidth;
        }

        private static double LimitCoordinate(double coordinate, double minValue, double maxValue)
        {
            if (coordinate > maxValue)
                return maxValue;
            else if (coordinate < minValue)
                return minValue;
            else
                return coordinate;
        }
        #endregion Private methods
    }

    /// <summary>
    /// Helper class that provides a weak implementation of the EventHandler pattern allowing a non-blocking garbage collection.
    /// </summary>
    public sealed class WeakEventSource : WeakEventSource<EventArgs>
    {
        public void Raise(object sender)
        {
            Raise(sender, EventArgs.Empty);
        }

        public void RaiseSafe(object sender)
        {
            RaiseSafe(sender, EventArgs.Empty);
        }

        public void Subscribe(EventHandler handler)
        {
            SubscribeInternal(handler);
        }

        public void Unsubscribe(EventHandler handler)
        {
            UnsubscribeInternal(handler);
        }
    }
}
