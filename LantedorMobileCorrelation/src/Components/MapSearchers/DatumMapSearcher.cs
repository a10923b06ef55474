/*
 * Answers map searches with correlated datums near the current location. SearchAsync only handles
 * right-click searches. It picks a query radius from the search text, asks the correlation service
 * for matching datums, and then formats each one on a background task. Each datum with a title
 * becomes a result that carries its formatted description and icon image. Tapping a result centres
 * the map on the datum and drops a search pin on it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Correlation.Common;
using Lantedor.Mobile.Correlation.Maps;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Enums;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Maps;
using Xamarin.Forms;

namespace Lantedor.Mobile.Correlation.Components.MapSearchers
{
    public sealed class DatumMapSearcher : MapSearcher
    {
        #region Fields

        /// <summary>
        /// A fixed identifier, so this searcher is recognised as the same searcher each time it is
        /// registered.
        /// </summary>
        private static readonly Guid s_id = new Guid("{DCEDBDA6-16DC-4078-AB1C-B98A58E7AADA}");

        private readonly ICorrelationService _correlationService;
        private readonly IDatumFormattingService _datumFormattingService;

        #endregion Fields

        #region Properties

        public override Guid UniqueId => s_id;

        #endregion Properties

        #region Constructors

        public DatumMapSearcher(
            IWorkspaceSecurityCenterClient scClient,
            IMapService mapService,
            ICorrelationService correlationService,
            IDatumFormattingService datumFormattingService)
            : base(scClient, mapService)
        {
            _correlationService = correlationService;
            _datumFormattingService = datumFormattingService;
        }

        #endregion Constructors

        #region Methods

        public override async Task<MapSearchResults> SearchAsync(
            MapSearcherContext context,
            CancellationToken? token = null)
        {
            var results = new List<MapSearcherResult>();
            // Any other search type gets the unsuccessful result at the end of the method.
            if (context.Type == MapSearchType.RightCliqSearch)
            {
                // The Earth's average radius as the distance leaves the query in effect unbounded
                // when text is given.
                var distance = Distance.EarthsAverageRadius;
                var skipQuery = false;
                if (string.IsNullOrEmpty(context.Text))
                {
                    // With no text, the search is limited to the configured correlation radius
                    // around the current location.
                    distance = _correlationService.CorrelationRadius;
                }
                else if (context.Text.Length <= 3)
                {
                    // Text of one to three characters skips the query: "abc" returns the
                    // unsuccessful result, while "abcd" is sent.
                    skipQuery = true;
                }

                if (skipQuery == false)
                {
                    var timeRange = _correlationService.CorrelationTimeRange;
                    var datums = await _correlationService.QueryAsync(
                                                context.CurrentLocation,
                                                distance,
                                                timeRange,
                                                context.Text,
                                                context.MaxResults);

                    if (datums != null)
                    {
                        // Formatting runs off the calling thread. The task is awaited, so results
                        // is complete before it is returned.
                        await Task.Factory.StartNew(() =>
                        {
                            var sw = new Stopwatch();
                            sw.Start();

                            foreach (var datum in datums)
                            {
                                try
                                {
                                    var (title, description) =
                                        _datumFormattingService.GetDetails(datum);
                                    var titleString = title.Value as string;
                                    var descriptionString = description.Value as string;
                                    // Datums whose formatted title is null, empty or not a string
                                    // are left out of the results.
                                    if (string.IsNullOrEmpty(titleString) == false)
                                    {
                                        var icon = _datumFormattingService.GetIcon(datum);
                                        var imageSource =
                                            (icon?.Icon as DatumImageWrapper)?.ImageSource;
                                        var mapObject = new DatumMapObject(datum);
                                        var res = new DatumMapSearcherResult(
                                            MapService,
                                            mapObject,
                                            titleString,
                                            descriptionString,
                                            imageSource);
                                        results.Add(res);
                                    }
                                }
                                catch
                                {
                                    // ignored
                                }
                            }

                            sw.Stop();
                        });

                        return new MapSearchResults(true, results, null);
                    }
                }
            }

            // Reached for non-right-click searches, for short text, and when the service returns
            // null datums.
            return new MapSearchResults(false, (string)null);
        }

        #endregion Methods

        #region Nested type: DatumMapSearcherResult

        /// <summary>
        /// A search result tied to one datum map object. Tapping it moves the map view to the
        /// datum.
        /// </summary>
        internal sealed class DatumMapSearcherResult : MapSearcherResult
        {
            public DatumMapSearcherResult(
                IMapService mapService,
                DatumMapObject mapObject,
                string name,
                string description,
                ImageSource imageSource)
                : base((IMapObject)mapObject, name)
            {
                _mapService = mapService;
                _mapObject = mapObject;
                Details = description;
                Icon = Icons.Default;
                Image = imageSource;
                Priority = 1;
                IsExactMatch = true;
                OnTappedCommand = new ActionCommand(OnSearchResultTapped);
            }

            private readonly DatumMapObject _mapObject;
            private readonly IMapService _mapService;

            private void OnSearchResultTapped()
            {
                // Builds bounds of 150 around the result's location. The same bounds are recorded
                // as the last tapped bounds and used as the view area, so both match.
                var bounds = new GeoBounds(Location, 150);

                if (_mapService != null)
                {
                    _mapService.LastSearchResultTappedBounds = bounds;
                    _mapService.SetViewArea(bounds);
                    _mapService.SetSearchPin(new SearchPinInfo(_mapObject));
                }
            }
        }

        #endregion Nested type: DatumMapSearcherResult
    }
}
