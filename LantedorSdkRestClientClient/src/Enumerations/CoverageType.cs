using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    /// <summary>
    /// Coverage type to use for sequences of maps. Map sequence usage depends on the coverage type defined.
    /// </summary>
    public class CoverageType
    {
        /// <summary>
        /// Each map has a different time coverage, in ascending order.
        /// </summary>
        public const string Atomic = "Atomic";
        /// <summary>
        /// Each map has a different time coverage. Map that covers the current time of the day is used.
        /// </summary>
        public const string Daily = "Daily";
        /// <summary>
        /// Approximate coverage using maps of individual days.
        /// </summary>
        public const string FuzzyAtomic = "FuzzyAtomic";
        /// <summary>
        /// Approximate coverage with daily maps.
        /// </summary>
        public const string FuzzyDaily = "FuzzyDaily";
        /// <summary>
        /// Maps may cover more than one time frame or be repeated.
        /// </summary>
        public const string Ordinal = "Ordinal";
        /// <summary>
        /// Uses specific maps for specific days of the week.
        /// </summary>
        public const string Specific = "Specific";
        /// <summary>
        /// Uses different maps for day and night times.
        /// </summary>
        public const string Twilight = "Twilight";
        /// <summary>
        /// Undefined
        /// </summary>
        public const string Undefined = "Undefined";
        /// <summary>
        /// Uses different maps for week days and weekends, if defined.
        /// </summary>
        public const string Weekly = "Weekly";

        /// <summary>
        /// Holds the same strings as the constants above, in the same order, so callers can list or
        /// validate coverage types without reflection. The setter is private, but the list itself
        /// is mutable, so any caller that adds or removes an entry changes it for every other
        /// caller in the process.
        /// </summary>
        public static List<string> Values { get; private set; } = new List<string> { "Atomic", "Daily", "FuzzyAtomic", "FuzzyDaily", "Ordinal", "Specific", "Twilight", "Undefined", "Weekly" };
    }
}
