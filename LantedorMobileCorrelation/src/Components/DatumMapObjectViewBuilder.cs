/*
 * Turns map objects into views for the map: each DatumMapObject gets a DatumMapObjectView carrying
 * the icon that the datum formatting service returns for its datum. Map objects of other types are
 * passed over.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Lantedor.Mobile.Correlation.Maps;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Plugins.Correlation.DatumVisualization;
using Lantedor.Plugins.Correlation.Models;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Mobile.Correlation.Components
{
	public sealed class DatumMapObjectViewBuilder : IMapObjectViewBuilder
	{
		private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
		private readonly ICorrelationService _correlationService;
		private readonly IDatumFormattingService _datumFormattingService;

		private static readonly Guid ComponentId = new Guid("{DA58F3F3-EA9A-4E82-BF9A-486D6E97C628}");

		/// <inheritdoc />
		public Guid UniqueId => ComponentId;

		public int Priority => 0;

		public bool IsEnabled { get; set; } = true;

		internal DatumMapObjectViewBuilder(IWorkspaceSecurityCenterClient scClient, ICorrelationService correlationService, IDatumFormattingService datumFormattingService)
		{
			_workspaceSecurityCenterClient = scClient;
			_correlationService = correlationService;
			_datumFormattingService = datumFormattingService;
		}

		/// <inheritdoc />
		public Task<IList<IMapObjectView>> CreateViewsAsync(IEnumerable<IMapObject> mapObjects)
		{
			var result = new List<IMapObjectView>();

			foreach (var mapObject in mapObjects)
			{
				if (mapObject is DatumMapObject dpi)
				{
					var datum = dpi.Datum;
					var datumIcon = _datumFormattingService.GetIcon(datum);

					// A datum with no icon gets no view, so it is not drawn even though the
					// provider still lists it.
					if (datumIcon != null)
					{
						var mapObjectView = new DatumMapObjectView(dpi, datumIcon);
						result.Add(mapObjectView);
					}
				}
			}

			// The result can be shorter than the input, and an empty input gives an empty list.
			return Task.FromResult((IList<IMapObjectView>)result);
		}

		/// <inheritdoc />
		public void Dispose()
		{
		}
	}
}
