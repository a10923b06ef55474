/*
 * Creates map views for intrusion entity map objects and keeps them in sync. For each supported
 * map object, the linked entity is downloaded, a factory carrying the view updater builds the
 * view, and the synchronizer starts tracking the map object. The builder subscribes to the
 * client's Disconnected event at construction, and a disconnect stops all tracking. Dispose
 * disposes the synchronizer and removes that subscription.
 */
namespace Lantedor.Mobile.IntrusionDetection.Maps
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using DryIoc;
    using Lantedor.Mobile.Core.Extensions;
    using Lantedor.Mobile.IntrusionDetection.Interfaces.Services;
    using Lantedor.Mobile.Interfaces.Services;
    using Lantedor.Sdk.Rest.Client.Client.Interfaces;
    using Lantedor.Workspace.Components.Maps;

    internal class IntrusionMapObjectViewBuilder : IMapObjectViewBuilder
    {
        private readonly IWorkspaceSecurityCenterClient _scClient;
        private readonly IMapService _mapService;
        private readonly IIntrusionDetectionMapObjectViewSynchronizer _viewSynchronizer;
        private readonly IIntrusionEntityDownloader _entityDownloader;
        private readonly IIntrusionEntityMapObjectView.Factory _viewFactory;

        public bool IsEnabled { get; set; } = true;

        public int Priority { get; } = 501;

        public Guid UniqueId { get; } = Guid.Parse("ee0d5243-a496-4fa3-bd81-2d2b8ae22c8a");

        public IntrusionMapObjectViewBuilder(IWorkspaceSecurityCenterClient scClient,
                                             IMapService mapService,
                                             IIntrusionDetectionMapObjectViewSynchronizer viewSynchronizer,
                                             IIntrusionEntityMapObjectViewUpdater viewUpdater,
                                             IIntrusionEntityDownloader entityDownloader)
        {
            // One factory, bound to the updater, is shared by every view this builder creates.
            _viewFactory = new IIntrusionEntityMapObjectView.Factory(viewUpdater);
            _entityDownloader = entityDownloader;

            _scClient = scClient;
            _mapService = mapService;
            _viewSynchronizer = viewSynchronizer;

            // Through this handler the client keeps the builder reachable until Dispose
            // unsubscribes it, so Dispose must be called when the builder is no longer used.
            _scClient.Disconnected += WorkspaceSecurityCenterClient_Disconnected;
        }

        public async Task<IList<IMapObjectView>> CreateViewsAsync(IEnumerable<IMapObject> mapObjects)
        {
            var views = new List<IMapObjectView>();

            foreach (var mapObject in mapObjects)
            {
                // Objects are handled one at a time, in order. A non-entity or unsupported object
                // gets no view, so the result can be shorter than the input.
                if (mapObject is IEntityMapObject entityMapObject && IsSupported(entityMapObject))
                {
                    var entity = await _entityDownloader.GetEntityAsync(entityMapObject.Link.Value);

                    var view = _viewFactory.CreateViewFor(_mapService, entityMapObject, entity);

                    views.Add(view);

                    await _viewSynchronizer.KeepTrackOfAsync(entityMapObject);
                }
            }

            return views;
        }

        private bool IsSupported(IEntityMapObject mapObject)
        {
            // Checking Link.HasValue here is what lets CreateViewsAsync read Link.Value directly.
            return IntrusionMapObjectProvider.Provided(mapObject) && mapObject.Link.HasValue;
        }

        public void Dispose()
        {
            _viewSynchronizer?.Dispose();
            _scClient.Disconnected -= WorkspaceSecurityCenterClient_Disconnected;
        }

        private void WorkspaceSecurityCenterClient_Disconnected(object sender, DisconnectedEventArgs e)
        {
            // The handler is synchronous, so the stop task is started without being awaited.
            _viewSynchronizer?.StopKeepingTrackOfAllAsync().FireAndForget();
        }
    }
}
