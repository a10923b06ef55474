using System;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Workspace.Components.Maps
{
    /// <summary>
    /// The outline of an area, drawn through the points of its data.
    /// </summary>
    public class AreaPolygonMapObject : PolygonMapObjectBase
    {
        public AreaPolygonMapObject(Guid providerId, IMapObject mapObject, Guid? link) : base(providerId, mapObject, link)
        {
        }
    }
}
