/*
 * Picks a map object data type from the interface the view implements: text, polygon or entity.
 * Any other view, including null, returns null.
 */
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.Model
{
    internal static class MapObjectDataFactory
    {
        public static MapObjectData CreateMapObjectData(IMapObjectView mapObjectView)
        {
            MapObjectData result = null;
            // Cases are tested in order, so a view that implements several of these interfaces
            // gets the first match.
            switch (mapObjectView)
            {
                case ITextMapObjectView textMapObjectView:
                    result = new TextMapObjectData(textMapObjectView);
                    break;
                case IPolygonMapObjectView polygonMapObjectView:
                    result = new ShapeMapObjectData(polygonMapObjectView);
                    break;
                case IEntityMapObjectView entityMapObjectView:
                    // For entity markers, an enabled name abbreviation comes first, then an icon
                    // key, then a plain colored marker.
                    if (entityMapObjectView is INameAbbreviationSupport nameAbbr && nameAbbr.UseNameAbbreviationOnMapPin)
                    {
                        result = new EntityMapObjectDataIconText(entityMapObjectView, nameAbbr.NameAbbreviation);
                    }
                    else if (entityMapObjectView.Icon != null)
                    {
                        // The key is the icon's hash code as a string, so two icons share a key
                        // whenever their GetHashCode results match.
                        result = new EntityMapObjectDataIconKey(entityMapObjectView, entityMapObjectView.Icon.GetHashCode().ToString());
                    }
                    else
                    {
                        result = new EntityMapObjectData(entityMapObjectView);
                    }
                    break;
            }
            return result;
        }
    }
}
