/*
 * Marker data for an entity on the map. Each constructor copies the map object type, sets the icon
 * color from the view's tint as an RGB string, and makes the marker selectable only when the
 * entity id is not empty. Markers default to clusterable and enlarged when selected. The sized
 * constructor also gives a square icon, for example 32 becomes [32, 32].
 */
using System;
using System.Drawing;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Mobile.Windows.Controls.Maps.Javascript.Model.Enums;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.Model
{
    internal class EntityMapObjectData : MapObjectData, IMarkerMapObject
    {
        private Guid _type;

        public MarkerIconOptions Icon { get; set; }

        public bool Clusterable { get; set; } = true;

        public bool EnlargeWhenSelected { get; set; } = true;


        public EntityMapObjectData() { }

        public EntityMapObjectData(IEntityMapObjectView mapObjectView, int iconSize) :
            base(mapObjectView.MapObject)
        {
            _type = mapObjectView.MapObject.Type;
            Icon = new MarkerIconOptions
            {
                Color = mapObjectView.TintColor.ToRGB(),
                IconSize = new double[] { iconSize, iconSize }
            };
            Selectable = mapObjectView.EntityId != System.Guid.Empty;
        }

        public EntityMapObjectData(IEntityMapObjectView mapObjectView) :
            base(mapObjectView.MapObject)
        {
            _type = mapObjectView.MapObject.Type;
            Icon = new MarkerIconOptions()
            {
                Color = mapObjectView.TintColor.ToRGB()
            };
            Selectable = mapObjectView.EntityId != System.Guid.Empty;
        }
    }
}
