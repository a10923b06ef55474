namespace Lantedor.Mobile.UI.Core.Effects
{
    /// <summary>
    /// Represents a custom map camera, containing:
    /// Position: latitude and longitude
    /// Heading: the phone direction in degrees
    /// Tilt: a tilt factor between 0 and 60
    /// ZoomRadiusInMeters: number of meters to see from the phone position at the current zoom level
    /// Animated: whether it should be animated or not
    /// ApplyEvenIfAnimating: whether it should be applied even if another animation is currently in progress
    /// </summary>
    public class MapCamera
    {
        /// <summary>
        /// Gets or sets the latitude of the map camera.
        /// </summary>
        /// <value>
        /// The latitude of the map camera.
        /// </value>
        public double Latitude { get; set; }

        /// <summary>
        /// Gets or sets the longitude of the map camera.
        /// </summary>
        /// <value>
        /// The longitude of the map camera.
        /// </value>
        public double Longitude { get; set; }

        /// <summary>
        /// Gets or sets the heading of the map camera.
        /// </summary>
        /// <value>
        /// The heading of the map camera.
        /// </value>
        public double Heading { get; set; }

        /// <summary>
        /// Gets or sets the tilt of the map camera.
        /// </summary>
        /// <value>
        /// The tilt of the map camera.
        /// </value>
        public int Tilt { get; set; }

        /// <summary>
        /// Gets or sets the radius in meters of displayed area from the position around the map camera. 
        /// </summary>
        /// <value>
        /// The radius in meters of displayed area from the position around the map camera.
        /// </value>
        public int ZoomRadiusInMeters { get; set; }

        /// <summary>
        /// Gets or sets the maximum zoom radius of the map camera.
        /// </summary>
        /// <value>
        /// The maximum zoom radius of the map camera.
        /// </value>
        public int MaxZoomRadiusInMeters { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the camera update should be animated.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the camera update should be animated; otherwise, <c>false</c>.
        /// </value>
        public bool Animated { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the camera update should be applied even if another animation is running.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the camera update should be applied even if another animation is running; otherwise, <c>false</c>.
        /// </value>
        public bool ApplyEvenIfAnimating { get; set; }
    }
}
