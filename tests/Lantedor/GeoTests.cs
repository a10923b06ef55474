/*
 * Tests of the geographic helpers: distances between coordinates, with their units, conversion,
 * ordering and parsing, and bounding boxes built from points, from edges or from a center and
 * radius, checked for containment, intersection and scaling. Each test builds its inputs inline
 * and compares results with ranges worked out by hand. Any change to the distance formula or to
 * the bounds arithmetic has to keep within these tolerances.
 */
using Lantedor;
using Xunit;

namespace Lantedor.Tests.Geo
{
    public class GeoTests
    {
        [Fact]
        public void DistanceBetweenTwoCoordinatesIsInMetersAndConverts()
        {
            // One degree of latitude along a meridian is about 111.2 km.
            var distance = GeoTools.GetDistance(45, -73, 46, -73);

            Assert.Equal(DistanceUnit.Meters, distance.Unit);
            Assert.InRange(distance.Value, 111_000, 111_400);
            Assert.InRange(distance.ToKilometers().Value, 111.0, 111.4);
            // A half-degree distance along the same meridian must compare smaller, so CompareTo
            // orders distances by their length.
            Assert.True(distance.CompareTo(GeoTools.GetDistance(45, -73, 45.5, -73)) > 0);
        }

        [Fact]
        public void DistanceReadsBackWhatItWrites()
        {
            Assert.True(Distance.TryParse("0.5 mi", out var half));
            // Half of the international mile of 1609.344 m is 804.672 m, compared here to three
            // decimals.
            Assert.Equal(804.672, half.ToMeters().Value, 3);
            Assert.False(Distance.TryParse("5 parsecs", out _));
        }

        [Fact]
        public void BoundsBuiltFromCoordinatesContainsWhatLiesBetween()
        {
            var bounds = new GeoBounds(new[] { new GeoCoordinate(10, -5), new GeoCoordinate(2, 7), new GeoCoordinate(4, 0) });

            Assert.Equal(10, bounds.North, 9);
            Assert.Equal(2, bounds.South, 9);
            Assert.Equal(-5, bounds.West, 9);
            Assert.Equal(7, bounds.East, 9);
            // The center is the midpoint on each axis: (10 + 2) / 2 = 6 latitude and (-5 + 7) / 2
            // = 1 longitude.
            Assert.Equal(new GeoCoordinate(6, 1), bounds.Center);
            Assert.True(GeoMath.Contains(bounds, new GeoCoordinate(3, 6)));
            Assert.False(GeoMath.Contains(bounds, new GeoCoordinate(11, 0)));
        }

        [Fact]
        public void BoundsAcrossTheDateLineKeepTheirEdges()
        {
            var bounds = new GeoBounds(10, 170, -10, -170);

            // West 170 to east -170 crosses the antimeridian, and the test expects a width of 10 +
            // 10 = 20 degrees, not 340.
            Assert.Equal(20, bounds.Width, 9);
            Assert.Equal(170, bounds.West, 9);
            Assert.Equal(-170, bounds.East, 9);
            Assert.True(GeoMath.Intersects(bounds, new GeoBounds(5, -175, 0, -160)));
        }

        [Fact]
        public void DistanceAcrossTheDateLineTakesTheShortWay()
        {
            // 20 degrees of longitude along the equator are about 2224 km.
            Assert.InRange(GeoTools.GetDistance(0, 170, 0, -170).Value, 2_200_000, 2_250_000);
        }

        [Fact]
        public void BoundsAroundAPointReachTheRadiusAndDoNotMeetBoundsFarAway()
        {
            var bounds = new GeoBounds(new GeoCoordinate(0, 100), 1000);

            // 800 m east of the center at the equator is about 0.0072 degrees.
            Assert.True(GeoMath.Contains(bounds, new GeoCoordinate(0, 100.0072)));
            Assert.False(GeoMath.Intersects(bounds, new GeoBounds(new GeoCoordinate(0, -100), 10, 10)));
        }

        [Fact]
        public void MultipliedBoundsGrowAroundTheCenterAndKeepTheirKind()
        {
            // The arguments are in north, west, south, east order. Doubling bounds 20 wide gives
            // 40 around the same center (5, 10), and the result must still be an ImageBounds.
            var grown = GeoMath.Multiply(new ImageBounds(10, 0, 0, 20), 2);

            Assert.IsType<ImageBounds>(grown);
            Assert.Equal(40, grown.Width, 9);
            Assert.Equal(new GeoCoordinate(5, 10), grown.Center);
        }
    }
}
