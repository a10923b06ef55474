using System;
using System.Collections.Generic;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace.Components.Maps.Xml;
using Xamarin.Forms;

namespace Lantedor.Workspace.Components.Maps
{
    /// <summary>
    /// A map object drawn as a polygon or a polyline, standing for the entity it links to (none
    /// when the link is empty). Its points and look are read from the map object's XML data.
    /// </summary>
    public abstract class PolygonMapObjectBase : EntityMapObject, IPolygonMapObject
    {
        protected PolygonMapObjectBase(Guid providerId, IMapObject mapObject, Guid? link)
            : base(providerId, mapObject, link ?? Guid.Empty)
        {
            var xml = XmlShapeMapObject.Read(mapObject.Data);
            Background = xml.Background?.ToColor() ?? Color.Transparent;
            BorderColor = xml.BorderColor?.ToColor() ?? Color.Transparent;
            BorderThickness = new Thickness(xml.BorderThickness);
            IsPolyline = xml.IsPolyline;
            Opacity = xml.Opacity;
            Points.AddRange(xml.Points);
        }

        public Color Background { get; protected set; }

        public Color BorderColor { get; protected set; }

        public Thickness BorderThickness { get; protected set; }

        public bool IsPolyline { get; protected set; }

        public double Opacity { get; protected set; }

        public List<GeoCoordinate> Points { get; } = new List<GeoCoordinate>();
    }
}
