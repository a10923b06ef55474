/*
 * Creates one IncidentMapObjectView for each IncidentMapObject the map hands in, so incidents from
 * the incident provider can be drawn. Map objects of other types get no view, so the result can be
 * shorter than the input.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Lantedor.Mobile.Correlation.Maps;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Mobile.Correlation.Components
{
	public sealed class IncidentMapObjectViewBuilder : IMapObjectViewBuilder
	{
		private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;

		private static readonly Guid ComponentId = new Guid("{02FF6BEE-D4D3-4BDC-AF27-9B1ADA524A8D}");

		/// <inheritdoc />
		public Guid UniqueId => ComponentId;

		public int Priority => 0;

		public bool IsEnabled { get; set; } = true;

		internal IncidentMapObjectViewBuilder(IWorkspaceSecurityCenterClient scClient)
		{
			_workspaceSecurityCenterClient = scClient;
		}

		/// <inheritdoc />
		public Task<IList<IMapObjectView>> CreateViewsAsync(IEnumerable<IMapObject> mapObjects)
		{
			var result = new List<IMapObjectView>();

			foreach (var mapObject in mapObjects)
			{
				if (mapObject is IncidentMapObject pi)
				{
					var mapObjectView = new IncidentMapObjectView(pi);

					result.Add(mapObjectView);
				}
			}

			// An empty input gives an empty list.
			return Task.FromResult((IList<IMapObjectView>)result);
		}

		/// <inheritdoc />
		public void Dispose()
		{
		}
	}
}
