using Lantedor.Mobile.Core.Attributes;

namespace Lantedor.Mobile.Interfaces.Data
{
    /// <summary>
    /// Used by the UI to display the kind of search for map current field.
    /// </summary>
    public enum MapSearchType
    {
        /// <summary>
        /// Any other string than users IM simple usernames.
        /// </summary>
        Others,
        /// <summary>
        /// Geocoded locations
        /// </summary>
        Location,
        /// <summary>
        /// IM simple usernames entities
        /// </summary>
        Entities,
        Unknown,
        Entity,
        Locations,
        MapObjects,
        Camera,
        RightCliqSearch,
        Count
    }

    /// <summary>
    /// Live video output quality
    /// </summary>
    public enum VideoQuality
    {
        /// <summary>
        /// Default
        /// </summary>
        [Text("STR_QUALITY_DEFAULT", true)]
        Default,

        /// <summary>
        /// High
        /// </summary>
        [Text("STR_QUALITY_HIGH", true)]
        High,

        /// <summary>
        /// Medium
        /// </summary>
        [Text("STR_QUALITY_MEDIUM", true)]
        Medium,

        /// <summary>
        /// Low
        /// </summary>
        [Text("STR_QUALITY_LOW", true)]
        Low
    }

    /// <summary>
    /// Widget insert mode
    /// </summary>
    public enum WidgetInsertMode
    {
        /// <summary>
        /// Default (append at the end)
        /// </summary>
        Append,

        /// <summary>
        /// The alternative to appending at the end.
        /// </summary>
        Insert,

        /// <summary>
        /// Add
        /// </summary>
        Add,
    }
}
