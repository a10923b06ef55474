namespace Lantedor.Mobile.MissionControl.Models
{
    using System.Collections.Generic;

    using Newtonsoft.Json;

    /// <summary>
    /// The result of all list queries done to the incident api.
    /// </summary>
    /// <typeparam name="T">
    /// The type of object contained in the list.
    /// </typeparam>
    public class ListResult<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ListResult{T}"/> class.
        /// </summary>
        /// <param name="totalResultCount">
        /// The total amount of results that matched the last criteria.
        /// </param>
        /// <param name="results">
        /// The page of results.
        /// </param>
        [JsonConstructor]
        public ListResult(int? totalResultCount, IList<T> results)
        {
            // A null total means the server did not report how many results match; it is not the
            // same as zero.
            TotalResultsCount = totalResultCount;
            // Results is the current page only, so its Count can be smaller than
            // TotalResultsCount.
            Results = results;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ListResult{T}"/> class.
        /// </summary>
        /// <param name="results">
        /// The page of results.
        /// </param>
        public ListResult(IList<T> results)
            : this(results.Count, results)
        {
        }

        /// <summary>
        /// Gets or sets the total amount of results that matched the last criteria.
        /// </summary>
        public int? TotalResultsCount { get; set; }

        /// <summary>
        /// Gets the page of results.
        /// </summary>
        public IList<T> Results { get; }
    }
}
