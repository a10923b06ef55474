namespace Lantedor.Mobile.Core.Geolocation
{
    /// <summary>
    /// Contains the different kind of errors returned by Geolocation.
    /// </summary>
    public enum GeolocationError
    {
        /// <summary>
        /// Location services are disabled by the user
        /// </summary>
        Unauthorized,

        /// <summary>
        /// Unable to retrieve a location
        /// </summary>
        PositionUnavailable,

        /// <summary>
        /// Unknown issue when retrieving the position
        /// </summary>
        Unknown
    }
}
