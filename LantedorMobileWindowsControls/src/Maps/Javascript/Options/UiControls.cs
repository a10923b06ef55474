namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.Options
{
    /// <summary>
    /// Every flag defaults to false, so a new instance hides every control until each is switched
    /// on.
    /// </summary>
    public class UiControls
    {
        /// <summary>
        ///  Controls whether or not the control for "Leaflet" should be displayed
        /// </summary>
        public bool AttributionControl { get; set; }

        /// <summary>
        ///  Controls whether or not the control for "Layers" should be displayed
        /// </summary>
        public bool LayerControl { get; set; }

        /// <summary>
        ///  Controls whether or not the control for "Scale" should be displayed
        /// </summary>
        public bool ScaleControl { get; set; }

        /// <summary>
        ///  Controls whether or not the control for "Zoom" should be displayed
        /// </summary>
        public bool ZoomControl { get; set; }

        /// <summary>
        ///  Controls whether or not the control for "Zoom level" should be displayed
        /// </summary>
        public bool ZoomLevelDisplayed { get; set; }
    }
}
