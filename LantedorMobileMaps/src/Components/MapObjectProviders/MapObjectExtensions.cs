using Lantedor.Sdk.Rest.Client.Client.Enumerations;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Mobile.Maps.Components.MapObjectProviders
{
    /// <summary>
    /// What kind of drawing a map object is, read from its type.
    /// </summary>
    public static class MapObjectExtensions
    {
        public static bool IsShape(this IMapObject mapObject)
        {
            return EntityTypeId.IsShape(mapObject.Type);
        }

        public static bool IsText(this IMapObject mapObject)
        {
            return mapObject.Type == EntityTypeId.Text;
        }
    }
}
