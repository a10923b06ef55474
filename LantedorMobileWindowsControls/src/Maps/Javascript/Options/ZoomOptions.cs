namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.Options
{
    /// <summary>
    /// Options inherited by the zoom method.
    /// </summary>
    public class ZoomOptions
    {
        /// <summary>
        /// If animation should be applied when zooming.
        /// </summary>
        public bool? Animate;
    }
}
