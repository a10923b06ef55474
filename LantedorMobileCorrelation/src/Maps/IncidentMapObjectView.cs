/*
 * Draws an incident map object as a pin with an incident glyph tinted cornflower blue, leaving
 * everything else to the map view base.
 */
using Lantedor.Resources;
using Lantedor.Workspace.Components.Maps;
using Xamarin.Forms;

namespace Lantedor.Mobile.Correlation.Maps
{
    public sealed class IncidentMapObjectView : MapObjectViewBase<IncidentMapObject>
    {
        public IncidentMapObjectView(IncidentMapObject mapObject)
            : base(mapObject)
        {
            Icon = ResourcesProvider.GetBufferedImage("pins/incident_glyph.png");
            TintColor = Color.CornflowerBlue;
        }
    }
}
