/*
 * Turns map objects into views: only PatrollerMapObject instances get a PatrollerMapObjectView
 * sharing the injected map service, and all other objects are skipped. The work is synchronous and
 * returned as a completed task, and Dispose has nothing to release.
 */
using System;
using System.Collections.Generic;
using Lantedor.Mobile.AutoVu.Maps;
using Lantedor.Mobile.Client.Model.Event;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Maps.Components.MapObjectProviders;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Client.Args;
using Lantedor.Sdk.Rest.Client.Client.Enumerations;
using Lantedor.Sdk.Rest.Client.Client.Event;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace.Components.Maps;
using System.Threading.Tasks;
using Lantedor.Mobile.Interface.Configuration;

namespace Lantedor.Mobile.AutoVu.Components.MapObjectViewBuilders
{
    public sealed class PatrollersMapObjectViewBuilder : IMapObjectViewBuilder
    {
        private static readonly Guid ComponentId = new Guid("{266D4A02-65C1-44A7-8AC3-88E267C5DD37}");
        private readonly IMapService _mapService;

        internal PatrollersMapObjectViewBuilder(IMapService mapService)
        {
            _mapService = mapService;
        }

        public Guid UniqueId => ComponentId;

        public int Priority => 50;

        public bool IsEnabled { get; set; } = true;

        public Task<IList<IMapObjectView>> CreateViewsAsync(IEnumerable<IMapObject> mapObjects)
        {
			var views = new List<IMapObjectView>();

			foreach (var obj in mapObjects)
			{
				// Non-patroller objects produce no view, so the returned list can be shorter than
				// the input or empty.
				if (obj is PatrollerMapObject patroller)
					views.Add(new PatrollerMapObjectView(_mapService, patroller));
			}

			return Task.FromResult((IList<IMapObjectView>)views);
        }

        public void Dispose()
        {
        }
    }
}
