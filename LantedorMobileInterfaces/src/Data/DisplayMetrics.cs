namespace Lantedor.Mobile.Interfaces.Data
{
    /// <summary>
    /// Represent the display metrics of the OS.
    /// </summary>
    public struct DisplayMetrics
    {
        /// <summary>
        /// The logical density of the display. 
        /// </summary>
        public float Density { get; set; }

        /// <summary>
        /// The display density expressed as dots-per-inch (X axis)
        /// </summary>
        public float DpiX { get; set; }

        /// <summary>
        /// The display density expressed as dots-per-inch (Y axis)
        /// </summary>
        public float DpiY { get; set; }

        /// <summary>
        /// The vertical resolution, in pixels
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// The horizontal resolution, in pixels
        /// </summary>
        public int Width { get; set; }
    }
}
