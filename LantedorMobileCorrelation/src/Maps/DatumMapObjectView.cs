/*
 * Builds the map marker view for a datum map object. It takes the marker image and tint from the
 * datum's icon, but only when the object holds a datum.
 */
using Lantedor.Mobile.Correlation.Common;
using Lantedor.Plugins.Correlation.DatumVisualization;
using Lantedor.Plugins.Correlation.Models;
using Lantedor.Workspace.Components.Maps;
using Xamarin.Forms;

namespace Lantedor.Mobile.Correlation.Maps
{
    public sealed class DatumMapObjectView : MapObjectViewBase<DatumMapObject>
    {
        public DatumMapObjectView(
            DatumMapObject mapObject,
            DatumIcon icon)
            : base(mapObject)
        {
            var datum = mapObject.Datum;
            if (datum != null)
            {
                // Only a DatumImageWrapper icon supplies a buffered image. Any other icon type
                // leaves Icon null.
                Icon = (icon.Icon as DatumImageWrapper)?.BufferedImage;
                // Converts the icon background's ARGB value to a Forms colour for the tint.
                TintColor = Color.FromUint((uint)icon.Background.ToArgb());
            }
        }
    }
}
