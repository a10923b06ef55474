using System.Collections.Generic;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Xamarin.Forms;

namespace Lantedor.Mobile.Interfaces.Maps
{
    /// <summary>
    /// Represents a polygonal map object (line or filled polygon).
    /// </summary>
    public interface IPolygonMapObject : ISourceMapObject
    {
        /// <summary>
        /// The background color for the polygon/line to render.
        /// </summary>
        Color Background { get; }

        /// <summary>
        /// The border color for the polygon/line to render.
        /// </summary>
        Color BorderColor { get; }

        /// <summary>
        /// The border thickness (width) for the polygon/line to render.
        /// </summary>
        Thickness BorderThickness { get; }

        /// <summary>
        /// Whether this polygon is a closed shape or if it is a polyline (open shape).
        /// </summary>
        bool IsPolyline { get; }

        /// <summary>
        /// The opacity of the polygon's background.
        /// </summary>
        double Opacity { get; }

        /// <summary>
        /// The list of points to render the polygon with.
        /// </summary>
        List<GeoCoordinate> Points { get; }
    }
}
