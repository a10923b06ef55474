/*
 * Loads incidents once from the server as a report and keeps those that have a position as map
 * objects. The first QueryAsync fetches at most 100 incidents created in the last seven days, and
 * later calls return a copy of the cached list. ClearAsync empties the cache and resets both flags
 * so the next query fetches again. Nothing else adds incidents, so ones created after the fetch
 * only appear after a clear.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

using Lantedor.Mobile.Correlation.Maps;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Reports;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Mobile.Correlation.Components
{
	public sealed class IncidentMapObjectProvider : MapObjectProviderBase, IMapObjectProvider, IDisposable
	{
		private readonly IWorkspaceSecurityCenterClient _client;
		private readonly ObservableCollection<IncidentMapObject> _mapObjects = new ObservableCollection<IncidentMapObject>();
		private readonly object SyncRoot = new();

		internal static readonly Guid ComponentId = new Guid("{EAE15760-EF7A-4B34-80CD-F9CB44D6A349}");

		protected override IList<string> SupportedEntityTypes => new ReadOnlyCollection<string>(new List<string> { "Incident" });

		public int Priority => 0;

		public Guid UniqueId => ComponentId;

		public IWorkspace Workspace { get; }

		public override bool RequiresGeoReference => true;

		public bool IsEnabled { get; set; } = true;
		bool _isQuerying = false;
		bool _isQueried = false;

		public event EventHandler<InvalidatedEventArgs> Invalidated;

		public IncidentMapObjectProvider(IWorkspace workspace, IWorkspaceSecurityCenterClient workspaceSecurityCenterClient, IAllowedEntityTypeService allowedEntityTypeService) : base(allowedEntityTypeService)
		{
			Workspace = workspace;
			_client = workspaceSecurityCenterClient;
		}

		public async Task<IList<IMapObject>> QueryAsync(MapObjectProviderContext context, CancellationToken? token = null)
		{
			IList<IMapObject> result = new List<IMapObject>();

			// A call made while a fetch is in flight does not start another one; it returns what
			// is already cached, which is empty on the first load.
			if (!_isQuerying && !_isQueried)
			{
				var t = DateTime.UtcNow;
				var report = new IncidentReport();
				report.EntityLookup = true;
				report.MaxResultsCount = 100;
				report.CreationTimeStart = t - TimeSpan.FromDays(7);
				report.CreationTimeEnd = t;

				_isQuerying = true;
				IncidentReportResult reportResult;
				try
				{
					reportResult = await _client.QueryAsync<IncidentReportResult>(report, token);
				}
				finally
				{
					// Reset in finally so that after a failed or cancelled fetch, whose exception
					// reaches the caller, the next call tries again.
					_isQuerying = false;
				}

				// On a null result _isQueried stays false, so a later query tries again.
				if (reportResult is not null)
				{
					_isQueried = true;
					lock (SyncRoot)
					{
						foreach (IIncident incident in reportResult.Incidents)
						{
							double lat = incident.Latitude;
							double lng = incident.Longitude;
							// An incident with either coordinate exactly zero is treated as having
							// no position and is left off the map.
							if (lat == 0 || lng == 0)
							{
								continue;
							}
							var mapObject = new IncidentMapObject(incident);
							_mapObjects.Add(mapObject);
						}
					}
				}
			}


			lock (SyncRoot)
			{
				result = new List<IMapObject>(_mapObjects);
			}

			return result;
		}

		public Task<List<MapSearcherResult>> SearchAsync(MapSearcherContext context, CancellationToken? token = null)
		{
			var result = new List<MapSearcherResult>();

			return Task.FromResult(result);
		}

		public Task ClearAsync()
		{
			lock (SyncRoot)
			{
				_mapObjects.Clear();
			}
			// With both flags reset, the next QueryAsync fetches again, with the seven-day window
			// measured from that new time.
			_isQuerying = false;
			_isQueried = false;
			return Task.CompletedTask;
		}

		public void Dispose()
		{
		}
	}
}
