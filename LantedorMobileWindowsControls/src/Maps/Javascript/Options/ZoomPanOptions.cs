namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.Options
{
    /// <summary>
    /// Options available for use within the Pan and Zoom methods.
    /// </summary>
    public class ZoomPanOptions : ZoomOptions
    {
        /// <summary>
        /// The duration of the panning/zooming animation in seconds.
        /// </summary>
        public double? Duration;
        /// <summary>
        /// The easeLinearity of the panning/zooming animation.
        /// </summary>
        public double? EasyLinearity;
        /// <summary>
        /// If passing more than 2 points, a jump to the most distant point will occur, animation will only be applied to the margins.
        /// </summary>
        public bool? NoMoveStart;
    }
}
