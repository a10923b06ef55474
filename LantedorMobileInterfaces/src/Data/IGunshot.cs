namespace Lantedor.Mobile.Interfaces.Data
{
    /// <summary>
    /// Abstract representation of a gunshot alert
    /// </summary>
    public interface IGunshot : IAlert
    {
        /// <summary>
        /// The closet address to the gunfire
        /// </summary>
        string Address { get; }

        /// <summary>
        /// The closest beat
        /// </summary>
        string Beat { get; }

        /// <summary>
        /// The closest district
        /// </summary>
        string District { get; }

        /// <summary>
        /// Active status
        /// </summary>
        bool IsActive { get; }

        /// <summary>
        /// Latitude of the gunfire
        /// </summary>
        double Latitude { get; }

        /// <summary>
        /// Longitude of the gunfire
        /// </summary>
        double Longitude { get; }

        /// <summary>
        /// The entity name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The current number of reported rounds
        /// </summary>
        int RoundsCount { get; }

        /// <summary>
        /// The ShooterDirectionString assigned by the SGR module: NORTH, SOUTH, EAST, WEST, or UNKNOWN.
        /// </summary>
        string ShooterDirection { get; }

        /// <summary>
        /// The current number of shooters
        /// </summary>
        int ShootersCount { get; }
    }
}
