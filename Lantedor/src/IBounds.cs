namespace Lantedor
{
    /// <summary>
    ///     Contract to bounds implementation to compute GeoCoordinates and distances
    /// </summary>
    public interface IBounds
    {

        /// <summary>
        ///     Returns the geo-coordinates of the Bounds GeoCenter
        /// </summary>
        GeoCoordinate Center { get; }

        /// <summary>
        ///     Returns the geo-coordinates of the Bounds SW corner
        /// </summary>
        GeoCoordinate Southwest { get; }

        /// <summary>
        ///     Returns the geo-coordinates of the Bounds NE corner
        /// </summary>
        GeoCoordinate Northeast { get; }

        /// <summary>
        ///     Returns the geo-coordinates of the Bounds NW corner
        /// </summary>
        GeoCoordinate Northwest { get; }

        /// <summary>
        ///     Returns the geo-coordinates of the Bounds SE corner
        /// </summary>
        GeoCoordinate Southeast { get; }

        /// <summary>
        ///     Returns the latitude of the south side of the Bounds
        /// </summary>
        double South { get; }

        /// <summary>
        ///     Returns the latitude of the north side (top) of the Bounds
        /// </summary>
        double North { get; }

        /// <summary>
        ///     Returns the longitude of the east side (right) of the Bounds
        /// </summary>
        double East { get; }

        /// <summary>
        ///     Returns the longitude of the west side (left) of the Bounds
        /// </summary>
        double West { get; }

        /// <summary>
        ///     Name of the bounds to access.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Span between the north and south latitudes.
        /// </summary>
        double Height { get; }

        /// <summary>
        /// Half of Height.
        /// </summary>
        double HalfHeight { get; }

        /// <summary>
        /// Span between the east and west longitudes.
        /// </summary>
        double Width { get; }

        /// <summary>
        /// Half of Width.
        /// </summary>
        double HalfWidth { get; }

        /// <summary>
        /// Presumably equals North; kept separate so callers can ask for extremes directly.
        /// </summary>
        double MaximumLatitude { get; }

        /// <summary>
        /// Lowest latitude covered, the south side.
        /// </summary>
        double MinimumLatitude { get; }

        /// <summary>
        /// Highest longitude covered.
        /// </summary>
        double MaximumLongitude { get; }

        /// <summary>
        /// Lowest longitude covered.
        /// </summary>
        double MinimumLongitude { get; }

        /// <summary>
        ///     Makes a copy of a bounds object instance. Cloning doesn't work as it hits the reference link.
        /// </summary>
        /// <param name="north"></param>
        /// <param name="west"></param>
        /// <param name="south"></param>
        /// <param name="east"></param>
        void Initialize(double north, double west, double south, double east);

        /// <summary>
        /// Should return an independent instance, so the summary on Initialize warns that a shallow
        /// copy keeps shared references.
        /// </summary>
        IBounds Clone();
    }
}
