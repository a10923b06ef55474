namespace Lantedor.Mobile.MissionControl.Maps
{
    using Lantedor.Resources;
    using Lantedor.Workspace.Components.Maps;
    using Xamarin.Forms;

    /// <summary>
    /// View for incident map objects
    /// </summary>
    public sealed class IncidentMapObjectView : MapObjectViewBase<McIncidentMapObject>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IncidentMapObjectView"/> class.
        /// </summary>
        /// <param name="mapObject">The map object for which we are creating a view.</param>
        public IncidentMapObjectView(McIncidentMapObject mapObject)
        : base(mapObject)
        {
            // A pin shows the incident's name and the shared incident glyph.
            Name = mapObject.Incident.Name;
            Icon = ResourcesProvider.GetBufferedImage("pins/mc_incident_glyph.png");
            // Color.FromHex is given the incident's Color string, so that string has to be a hex
            // color.
            TintColor = Color.FromHex(mapObject.Incident.Color);
        }
    }
}
