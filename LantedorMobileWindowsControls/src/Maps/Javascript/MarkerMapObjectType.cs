/*
 * Adds marker-only settings to a map object type: clustering (on unless the constructor says
 * otherwise), enlargement on selection, and icon options. ConvertToJson serializes all of these
 * with the base fields.
 */
using Lantedor.Mobile.Windows.Controls.Maps.Javascript.Model;
using Lantedor.Mobile.Windows.Controls.Maps.Javascript.Model.Enums;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript
{
    public class MarkerMapObjectType : MapObjectType, IMarkerMapObject
    {
        public bool Clusterable { get; set; }

        public bool EnlargeWhenSelected { get; set; }

        /// <summary>
        /// Each marker has an icon
        /// </summary>
        public MarkerIconOptions Icon { get; set; }

        public MarkerMapObjectType(string id, string name, MapObjectCategory category, bool clusterable = true)
            : base(id, name, category)
        {
            Clusterable = clusterable;
        }
    }
}
