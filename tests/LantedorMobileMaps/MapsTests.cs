/*
 * Tests the directions service against a canned REST answer, and the shapes built from two corners
 * by rectangle and ellipse map objects. The REST client is a Moq mock whose setup records the
 * requested URI and returns whatever the answer variable holds at call time, so one test can feed
 * two different answers.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lantedor;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Maps.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Workspace.Components.Maps;
using Moq;
using Xunit;

namespace Lantedor.Tests.MobileMaps
{
    public class MapsTests
    {
        // A directions answer: one route of one leg, its bounds and its overview polyline.
        private const string DirectionsAnswer = @"{
  ""status"": ""OK"",
  ""routes"": [ {
    ""bounds"": { ""northeast"": { ""lat"": 43.252, ""lng"": -120.2 }, ""southwest"": { ""lat"": 38.5, ""lng"": -126.453 } },
    ""legs"": [ { ""distance"": { ""text"": ""720 km"", ""value"": 720000 }, ""duration"": { ""text"": ""8 h"", ""value"": 28800 },
                 ""steps"": [ { ""distance"": { ""text"": ""720 km"", ""value"": 720000 }, ""polyline"": { ""points"": ""_p~iF~ps|U_ulLnnqC_mqNvxq`@"" } } ] } ],
    ""overview_polyline"": { ""points"": ""_p~iF~ps|U_ulLnnqC_mqNvxq`@"" }
  } ]
}";

        [Fact]
        public async Task DirectionsAreTheRoutesPointsAndBounds()
        {
            var client = new Mock<IWorkspaceSecurityCenterClient> { DefaultValue = DefaultValue.Mock };
            string asked = null;
            // ReturnsAsync takes a lambda that reads answer on each call, so reassigning it below
            // changes what the second request gets.
            string answer = DirectionsAnswer;
            client.Setup(c => c.Rest.ExecuteRequestAsync(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<string>(), It.IsAny<CancellationToken?>()))
                  .Callback<string, string, string, CancellationToken?>((uri, verb, body, token) => asked = uri)
                  .ReturnsAsync(() => new RestResponse { Body = answer });
            var service = new DirectionsService(client.Object);

            var directions = await service.GetDirectionsAsync(new GeoCoordinate(38.5, -120.2), new GeoCoordinate(43.252, -126.453));

            // Only the prefix is checked; origin and destination appear as latitude,longitude with
            // '.' decimals, in the order passed to GetDirectionsAsync.
            Assert.StartsWith("/google/maps/api/directions/json?origin=38.5,-120.2&destination=43.252,-126.453", asked);
            // The expected points run from the origin to the destination; rounding to five
            // decimals absorbs floating error in the converted coordinates.
            Assert.Equal(new[] { (38.5, -120.2), (40.7, -120.95), (43.252, -126.453) },
                         directions.Points.Select(p => (Math.Round(p.Latitude, 5), Math.Round(p.Longitude, 5))));
            // North and East come from the northeast corner (43.252, -120.2), South and West from
            // the southwest corner (38.5, -126.453), each compared to six decimal places.
            Assert.Equal(43.252, directions.Bounds.North, 6);
            Assert.Equal(-126.453, directions.Bounds.West, 6);
            Assert.Equal(38.5, directions.Bounds.South, 6);
            Assert.Equal(-120.2, directions.Bounds.East, 6);

            // An answer with no route gives no directions.
            answer = @"{ ""status"": ""ZERO_RESULTS"", ""routes"": [] }";
            // An answer with no routes is expected to give null rather than empty directions.
            Assert.Null(await service.GetDirectionsAsync(new GeoCoordinate(0, 0), new GeoCoordinate(1, 1)));
        }

        [Fact]
        public void ARectangleOrAnEllipseIsDrawnInTheBoundsOfItsTwoCorners()
        {
            var shape = Mock.Of<IMapObject>(o => o.Data == "<ShapeItem><Points><Point><Latitude>46</Latitude><Longitude>-74</Longitude></Point>"
                                                         + "<Point><Latitude>45</Latitude><Longitude>-72</Longitude></Point></Points></ShapeItem>");

            var rectangle = new RectangleMapObject(Guid.Empty, shape, null);
            var ellipse = new EllipseMapObject(Guid.Empty, shape, null);

            // With corners (46, -74) and (45, -72), the rectangle starts at the first corner,
            // keeps its latitude out to the second longitude, drops to the second corner and
            // returns along the second latitude.
            Assert.Equal(new[] { (46.0, -74.0), (46.0, -72.0), (45.0, -72.0), (45.0, -74.0) }, rectangle.Points.Select(p => (p.Latitude, p.Longitude)));
            // The ellipse fills the same box, so its extreme latitudes and longitudes, rounded to
            // six places, equal the corners' values.
            Assert.Equal((46, 45, -72, -74), (Math.Round(ellipse.Points.Max(p => p.Latitude), 6), Math.Round(ellipse.Points.Min(p => p.Latitude), 6),
                                               Math.Round(ellipse.Points.Max(p => p.Longitude), 6), Math.Round(ellipse.Points.Min(p => p.Longitude), 6)));
        }
    }
}
