using System;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Workspace.Components.Maps
{
    /// <summary>
    /// A polygon or polyline shape drawn through the points of its data.
    /// </summary>
    public class PolygonMapObject : PolygonMapObjectBase
    {
        public PolygonMapObject(Guid providerId, IMapObject mapObject, Guid? link) : base(providerId, mapObject, link)
        {
        }
    }
}
