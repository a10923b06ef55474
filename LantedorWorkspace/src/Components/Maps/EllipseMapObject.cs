using System;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Workspace.Components.Maps
{
    /// <summary>
    /// An ellipse shape inscribed in the bounds of the points of its data, drawn through points
    /// taken around it.
    /// </summary>
    public class EllipseMapObject : PolygonMapObjectBase
    {
        private const int PointCount = 36;

        public EllipseMapObject(Guid providerId, IMapObject mapObject, Guid? link) : base(providerId, mapObject, link)
        {
            var bounds = new GeoBounds(Points);
            Points.Clear();
            for (int i = 0; i < PointCount; i++)
            {
                double angle = 2 * Math.PI * i / PointCount;
                Points.Add(new GeoCoordinate(bounds.Center.Latitude + bounds.HalfHeight * Math.Sin(angle),
                                             bounds.Center.Longitude + bounds.HalfWidth * Math.Cos(angle)));
            }
        }
    }
}
