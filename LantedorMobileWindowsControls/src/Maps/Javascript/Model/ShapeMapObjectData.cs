/*
 * Map data for a polygon view. The constructor picks the shape kind from the map object's type and
 * converts the background and border colors to RGB strings. It also copies the border thickness,
 * polyline flag, opacity and points.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Xamarin.Forms;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Mobile.Windows.Controls.Maps.Javascript.Model.Enums;
using Lantedor.Sdk.Rest.Client.Client.Enumerations;
using Lantedor.Workspace.Components.Maps;
using Newtonsoft.Json.Converters;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.Model
{
    internal class ShapeMapObjectData : MapObjectData
    {
        /// <summary>
        /// StringEnumConverter writes the enum name rather than its number, for example "Polygon".
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public ShapeType Shape { get; set; } = ShapeType.Polygon;

        public string Background { get; set; }
        public string BorderColor { get; set; }
        public Thickness BorderThickness { get; set; }

        public bool IsPolyline { get; set; }

        public double Opacity { get; set; }

        public List<GeoCoordinate> Points { get; }

        public ShapeMapObjectData(IPolygonMapObjectView mapObjectView) : base(mapObjectView.MapObject)
        {
            // Only the Rectangle and Ellipse types change the Polygon default; every other type
            // stays Polygon.
            if (mapObjectView.MapObject.Type == EntityTypeId.Rectangle)
            {
                Shape = ShapeType.Rectangle;
            }
            else if (mapObjectView.MapObject.Type == EntityTypeId.Ellipse)
            {
                Shape = ShapeType.Ellipse;
            }
            Background = mapObjectView.Background.ToRGB();
            BorderColor = mapObjectView.BorderColor.ToRGB();
            BorderThickness = mapObjectView.BorderThickness;
            IsPolyline = mapObjectView.IsPolyline;
            Opacity = mapObjectView.Opacity;
            // The map object must be an IPolygonMapObject; otherwise the as-cast yields null and
            // reading Points throws.
            Points = (mapObjectView.MapObject as IPolygonMapObject).Points;
        }
    }
}
