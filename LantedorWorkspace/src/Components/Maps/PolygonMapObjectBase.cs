using System;
using System.Collections.Generic;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Xamarin.Forms;

namespace Lantedor.Workspace.Components.Maps
{
    /// <summary>
    /// A map object drawn as a polygon or a polyline, standing for the entity it links to (none
    /// when the link is empty).
    /// </summary>
    public abstract class PolygonMapObjectBase : EntityMapObject, IPolygonMapObject
    {
        protected PolygonMapObjectBase(Guid providerId, IMapObject mapObject, Guid? link)
            : base(providerId, mapObject, link ?? Guid.Empty)
        {
        }

        public Color Background { get; protected set; }

        public Color BorderColor { get; protected set; }

        public Thickness BorderThickness { get; protected set; }

        public bool IsPolyline { get; protected set; }

        public double Opacity { get; protected set; }

        public List<GeoCoordinate> Points { get; } = new List<GeoCoordinate>();
    }
}
