namespace Lantedor
{
    /// <summary>
    ///     Represents a unit of measurement.
    /// </summary>
    public enum DistanceUnit
    {
        /// <summary>
        /// Order fixes the underlying numbers, so inserting a member shifts later values wherever
        /// they are stored as integers.
        /// </summary>
        Kilometers,

        Meters,

        Centimeters,

        NauticalMiles,

        StatuteMiles,

        Feet,

        Inches,
    }
}
