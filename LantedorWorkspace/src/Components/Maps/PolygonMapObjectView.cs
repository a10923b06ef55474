using Lantedor.Mobile.Interfaces.Maps;
using Xamarin.Forms;

namespace Lantedor.Workspace.Components.Maps
{
    /// <summary>
    /// The view of a polygon or polyline map object, drawn with the object's own colours.
    /// </summary>
    public class PolygonMapObjectView : MapObjectViewBase<IPolygonMapObject>, IPolygonMapObjectView
    {
        public PolygonMapObjectView(IMapService mapService, IPolygonMapObject mapObject) : base(mapObject)
        {
            _background = mapObject.Background;
            BorderColor = mapObject.BorderColor;
            BorderThickness = mapObject.BorderThickness;
            IsPolyline = mapObject.IsPolyline;
            Opacity = mapObject.Opacity;
            TintColor = mapObject.Background;
        }

        private readonly Color _background;

        /// <summary>
        /// The overriding colour, while one is set.
        /// </summary>
        public Color Background => OverridenTintColor ?? _background;

        public Color BorderColor { get; }

        public Thickness BorderThickness { get; }

        public bool IsPolyline { get; }

        public double Opacity { get; }
    }
}
