using System;
using System.Threading.Tasks;
using Lantedor.Enums;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Interfaces;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Xamarin.Forms;

namespace Lantedor.Workspace.Components.Maps
{
    /// <summary>
    /// A map object found by a search. Tapping it brings the map over the object and selects it.
    /// </summary>
    public sealed class MapObjectMapSearcherResult : MapSearcherResult
    {
        private readonly IMapService _mapService;
        private readonly IMapObject _mapObject;

        public MapObjectMapSearcherResult(IMapService mapService, IMapObject mapObject, string title, Distance? distance, Icons? icon = null)
            : base(mapObject, title)
        {
            _mapService = mapService;
            _mapObject = mapObject;
            Link = mapObject.Link;
            Distance = distance;
            Icon = icon ?? mapService?.GetIconPath(mapObject.Type) ?? default(Icons);
            OnTappedCommand = new ActionCommand(OnSearchResultTapped);
        }

        /// <summary>
        /// The entity the map object stands for.
        /// </summary>
        public Guid? Link { get; }

        public Distance? Distance { get; }

        private void OnSearchResultTapped()
        {
            if (_mapService == null)
                return;

            var bounds = new GeoBounds(Location, Constants.DefaultZoomDistanceInMeters);
            _mapService.LastSearchResultTappedBounds = bounds;
            _mapService.SetViewArea(bounds);
            SelectAsync().OnException(exception =>
            {
                Application.Current.Trace("Error while selecting the search result on the map", exception, this);
            }).FireAndForget();
        }

        /// <summary>
        /// The map's own object at the result's place is selected, as a tap on it selects it; a
        /// result the map does not hold is selected as it is.
        /// </summary>
        private async Task SelectAsync()
        {
            if (!await _mapService.SelectAsync(Location, _mapObject.Type))
                await _mapService.SelectAsync(_mapObject);
        }
    }
}
