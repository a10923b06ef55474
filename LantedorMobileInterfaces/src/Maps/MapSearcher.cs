using System;
using System.Collections.Generic;
using System.Windows.Input;
using Lantedor.Enums;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Xamarin.Forms;


namespace Lantedor.Mobile.Interfaces.Maps
{
    /// <summary>
    /// Text is lowercased with the invariant culture so matching ignores case; a null text throws.
    /// MaxResults defaults to 50.
    /// </summary>
    public sealed class MapSearcherContext
    {
        public string Text { get; }
        public MapSearchType Type { get; }
        public Guid MapId { get; }
        public GeoCoordinate CurrentLocation { get; }
        public IBounds ViewArea { get; }
        public int MaxResults { get; }
        public bool IsGeoReferencedMap { get; }

        public MapSearcherContext(string text, MapSearchType type, Guid mapId, GeoCoordinate currentLocation, IBounds viewArea, int maxResults = 50, bool isGeoReferencedMap = true)
        {
            Text = text.ToLowerInvariant();
            Type = type;
            MapId = mapId;
            CurrentLocation = currentLocation;
            ViewArea = viewArea;
            MaxResults = maxResults;
            IsGeoReferencedMap = isGeoReferencedMap;
        }
    }

    public class MapSearcherResult
    {
        /// <summary>
        /// 	<para>Id of the result</para>
        /// </summary>
        /// <value>The result's id.</value>
        public Guid Id { get; }

        /// <summary>
        /// Set both ViewArea and Location is possible.
        /// Location represents the center of that area.
        /// </summary>
        public IBounds ViewArea { get; set; }

        /// <summary>
        /// 	<para>Location of the result</para>
        /// </summary>
        /// <value>The result's location.</value>
        public GeoCoordinate Location { get; set; }

        /// <summary>
        /// 	<para>Title of the result</para>
        /// </summary>
        /// <value>The result's title.</value>
        public string Title { get; set; }

        /// <summary>
        /// 	<para>Details of the result</para>
        /// </summary>
        /// <value>The result's details.</value>
        public string Details { get; set; }

        public Icons Icon { get; set; }

        public ImageSource Image { get; set; }

        public ICommand OnTappedCommand { get; set; }

        /// <summary>
        /// A value representing the importance of the MapSearcherResult, smaller number means more important.
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// Should be set to true if the result is good candidate to be a direct navigation when the user submits the 
        /// search.
        /// </summary>
        public bool IsExactMatch { get; set; }

        /// <summary>
        /// The MapSearchType of the location result.
        /// </summary>
        public virtual MapSearchType Type => MapSearchType.Others;

        public MapSearcherResult(Guid id, GeoCoordinate location, string title)
        {
            Id = id;
            Location = location;
            Title = title;
            // Int32.MaxValue marks the lowest importance until a searcher assigns a priority.
            Priority = Int32.MaxValue;
        }

        public MapSearcherResult(Guid id, IBounds viewArea, string title)
        {
            Id = id;
            // Location is taken from the bounds' center; a null viewArea throws.
            Location = viewArea.Center;
            ViewArea = viewArea;
            Title = title;
            Priority = Int32.MaxValue;
        }

        /// <summary>
        /// Takes its id and coordinates from the map object; ViewArea stays null.
        /// </summary>
        public MapSearcherResult(IMapObject mapObject, string title)
        {
            Id = mapObject.GuidValue;
            Location = new GeoCoordinate(mapObject.Latitude, mapObject.Longitude); ;
            Title = title;
            Priority = Int32.MaxValue;
        }

        public override string ToString()
        {
            return GetType().Name + ": " + Title;
        }
    }

    public class MapSearchResults
    {
        public bool Success { get; }

        public string ErrorMessage { get; }

        public IList<MapSearcherResult> Results { get; }

        public MapSearchResults(IList<MapSearcherResult> results) : this(true, results, null)
        {
        }

        /// <summary>
        /// Results is null here, so readers must check it before use even when Success is true.
        /// </summary>
        public MapSearchResults(bool success, string errorMessage = null) : this(success, null, errorMessage)
        {
        }

        public MapSearchResults(bool success, IList<MapSearcherResult> results, string errorMessage = null)
        {
            Success = success;
            Results = results;
            ErrorMessage = errorMessage;
        }

        public override string ToString()
        {
            // Results?.Count prints an empty string when there are no results.
            return $"{GetType().Name} : Success={Success}, Results={Results?.Count}";
        }
    }
}
