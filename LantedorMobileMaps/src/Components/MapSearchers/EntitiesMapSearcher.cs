/*
 * Searches the map objects of the workspace's registered providers when the search context asks
 * for map objects, and merges their results into one list capped at 100 entries. Providers are
 * queried one after another. Those that report themselves unsupported are skipped, as are those
 * that need a geo-referenced map when the current map is not one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Maps.Components.MapObjectProviders;
using Lantedor.Sdk.Rest.Client.Client.Operations;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Maps;
using Xamarin.Forms;

namespace Lantedor.Mobile.Maps.Components.MapSearchers
{
    /// <summary>
    /// Local entities map searcher
    /// </summary>
    public sealed class EntitiesMapSearcher : MapSearcher
    {
        private static readonly Guid ComponentId = new Guid("{5765E07D-3BE9-4B00-B9D3-475DF8B122D1}");
        private readonly IWorkspace _workspace;
        private readonly EntityExistTask _entityExistCacheTask;

        /// <inheritdoc />
        public override Guid UniqueId => ComponentId;

        /// <summary>
        /// Read from the workspace components on every access, so providers registered later are
        /// picked up by the next search.
        /// </summary>
        private IReadOnlyCollection<IMapObjectProvider> _mapObjectProviders => _workspace.Components.Get<IMapObjectProvider>();

        internal EntitiesMapSearcher(IWorkspaceSecurityCenterClient scClient, IMapService mapService, IWorkspace workspace) : base(scClient, mapService)
        {
            _workspace = workspace;
            _entityExistCacheTask = scClient.BuildEntityExistTask(300000);
        }

        /// <inheritdoc />
        public override async Task<MapSearchResults> SearchAsync(MapSearcherContext context, CancellationToken? token = null)
        {
            var mapSearchResults = new List<MapObjectMapSearcherResult>();
            // Any other search type yields a successful result with an empty list.
            if (context.Type == Mobile.Interfaces.Data.MapSearchType.MapObjects)
            {
                Application.Current.Trace("Debug", $"Searching map for entity containing '{context.Text}'", string.Empty, this);
                var mapObjectProviders = _mapObjectProviders;
                if (mapObjectProviders != null)
                {
                    foreach (var provider in mapObjectProviders)
                    {
                        if (!provider.IsSupported())
                        {
                            continue;
                        }

                        // A provider that needs geo-referencing is queried only on geo-referenced
                        // maps; other providers are queried on any map.
                        if (context.IsGeoReferencedMap || !provider.RequiresGeoReference)
                        {
                            // Each provider is awaited before the next one starts, and the
                            // cancellation token is not passed on.
                            var searcherResults = await provider.SearchAsync(context);

                            if (searcherResults != null)
                            {
                                // Every result must be a MapObjectMapSearcherResult, otherwise
                                // Cast throws while the list is being filled.
                                mapSearchResults.AddRange(searcherResults.Cast<MapObjectMapSearcherResult>());
                            }
                        }
                    }
                }
            }

            // The 100-entry cap is applied after all providers have been queried, so results from
            // earlier providers come first; for example, 80 results from the first and 50 from the
            // second give all 80 plus the first 20 of the second.
            return new MapSearchResults(true, mapSearchResults.Take(100).Cast<MapSearcherResult>().ToList());
        }
    }
}
