/*
 * Turns map objects into views: each object that is a MobileMapObject gets a MobileMapObjectView
 * sharing this builder's map and caching services. Any other object gets no view, so the result
 * can be shorter than the input and is empty for an empty input. The work is synchronous and
 * handed back as an already completed task.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.Client.Model;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace.Components.Maps;
using Xamarin.Forms;

namespace Lantedor.Mobile.Maps.Components.MapObjectProviders
{
	public sealed class MobilesMapObjectViewBuilder : IMapObjectViewBuilder
    {
		public Guid UniqueId => ComponentId;

		public int Priority => 50;

		public bool IsEnabled { get; set; } = true;

		/// <summary>
		/// Fixed id returned as UniqueId.
		/// </summary>
		private static readonly Guid ComponentId = new Guid("{A9D7BDE8-372F-4A3B-8B1B-59937E10C51E}");

		private readonly IMapService _mapService;

		private readonly ICachingService _cachingService;

		internal MobilesMapObjectViewBuilder(IMapService mapService, ICachingService cachingService)
		{
			_mapService = mapService;
			_cachingService = cachingService;
		}

		public Task<IList<IMapObjectView>> CreateViewsAsync(IEnumerable<IMapObject> mapObjects)
		{
			List<IMapObjectView> result = new List<IMapObjectView>();
			foreach (var mapObject in mapObjects)
			{
                if (mapObject is MobileMapObject mobileMapObject)
                {
                    result.Add(new MobileMapObjectView(_mapService, _cachingService, mobileMapObject));
                }
            }
			return Task.FromResult<IList<IMapObjectView>>(result);
		}

        /// <summary>
        /// Nothing is owned here that needs releasing.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
