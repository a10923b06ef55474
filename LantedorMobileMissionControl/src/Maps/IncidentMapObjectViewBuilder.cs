/*
 * Turns map objects into pin views for the map. CreateViewsAsync walks the given objects, wraps
 * each McIncidentMapObject in an IncidentMapObjectView, and skips every other type. The work is
 * synchronous, so the result comes back as an already completed task.
 */
namespace Lantedor.Mobile.MissionControl.Maps
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Lantedor.Sdk.Rest.Client.Client.Interfaces;
    using Lantedor.Workspace.Components.Maps;
    using MapObject = Lantedor.Sdk.Rest.Client.Client.Interfaces.IMapObject;

    /// <summary>
    /// Provides a way to convert a mobile map object into a UI element (MapPin)
    /// </summary>
    public sealed class IncidentMapObjectViewBuilder : IMapObjectViewBuilder
    {
        /// <summary>
        /// Fixed identity that UniqueId reports for this builder.
        /// </summary>
        private static readonly Guid ComponentId = new Guid("{02FF6BEE-D4D3-4BDC-AF27-9B1ADA524A8D}");
        private readonly ISecurityCenterClient _securityCenterClient;

        /// <inheritdoc/>
        public Guid UniqueId => ComponentId;

        /// <inheritdoc/>
        public int Priority => -1;

        /// <inheritdoc/>
        public bool IsEnabled { get; set; } = true;

        internal IncidentMapObjectViewBuilder(ISecurityCenterClient scClient)
        {
            _securityCenterClient = scClient;
        }

        /// <inheritdoc/>
        public Task<IList<IMapObjectView>> CreateViewsAsync(IEnumerable<MapObject> mapObjects)
        {
            List<IMapObjectView> viewList = new List<IMapObjectView>();     

            foreach (var mapObject in mapObjects)
            {
                // Objects of other types are skipped, so the output can be shorter than the input.
                if (mapObject is McIncidentMapObject incidentMapObject)
                {
                    var view = new IncidentMapObjectView(incidentMapObject);
                    viewList.Add(view);
                }
            }

            // Empty input yields an empty list, not null.
            return Task.FromResult((IList<IMapObjectView>)viewList);
        }

        /// <summary>
        /// The builder holds nothing that needs releasing.
        /// </summary>
        public void Dispose()
        {

        }
    }
}
