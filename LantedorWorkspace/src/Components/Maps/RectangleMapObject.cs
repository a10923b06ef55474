using System;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Workspace.Components.Maps
{
    /// <summary>
    /// A rectangle shape: the bounds of the points of its data, as its four corners.
    /// </summary>
    public class RectangleMapObject : PolygonMapObjectBase
    {
        public RectangleMapObject(Guid providerId, IMapObject mapObject, Guid? link) : base(providerId, mapObject, link)
        {
            var bounds = new GeoBounds(Points);
            Points.Clear();
            Points.AddRange(new[] { bounds.Northwest, bounds.Northeast, bounds.Southeast, bounds.Southwest });
        }
    }
}
